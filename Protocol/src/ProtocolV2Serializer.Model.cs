using System;
using System.Collections.Generic;
using System.Reflection;
using ProtoBuf;
using ProtoBuf.Meta;

/// <summary>
/// The other part of the serializer: the table's lookup, and serialize and deserialize by key. A RuntimeTypeModel
/// that has the known types added in their key order gives each type the same key, so it does the per-type work,
/// nested messages included (they come back here through the writer's and reader's model by that key).
/// </summary>
public sealed partial class ProtocolV2Serializer
{
    private static readonly Dictionary<Type, int> knownTypes;
    private static readonly Lazy<RuntimeTypeModel> runtime = new Lazy<RuntimeTypeModel>(CreateRuntime);
    private static Action<int, object, ProtoWriter> serializeByKey;
    private static Func<int, object, ProtoReader, object> deserializeByKey;

    private static RuntimeTypeModel CreateRuntime()
    {
        var types = new Type[knownTypes.Count];
        foreach (var pair in knownTypes)
            types[pair.Value] = pair.Key;
        var model = TypeModel.Create();
        foreach (var type in types)
            model.Add(type, true);
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
        var getKey = typeof(RuntimeTypeModel).GetMethod("GetKeyImpl", flags);
        for (int i = 0; i < types.Length; i++)
            if ((int)getKey.Invoke(model, new object[] { types[i] }) != i)
                throw new InvalidOperationException("runtime model key differs for " + types[i]);
        serializeByKey = (Action<int, object, ProtoWriter>)typeof(RuntimeTypeModel)
            .GetMethod("Serialize", flags, null, new[] { typeof(int), typeof(object), typeof(ProtoWriter) }, null)
            .CreateDelegate(typeof(Action<int, object, ProtoWriter>), model);
        deserializeByKey = (Func<int, object, ProtoReader, object>)typeof(RuntimeTypeModel)
            .GetMethod("Deserialize", flags, null, new[] { typeof(int), typeof(object), typeof(ProtoReader) }, null)
            .CreateDelegate(typeof(Func<int, object, ProtoReader, object>), model);
        return model;
    }

    /// <summary>The type's key in the table (the field number it travels under), or -1.</summary>
    public static int KeyOf(Type type)
    {
        int index;
        return type != null && knownTypes.TryGetValue(type, out index) ? index : -1;
    }

    /// <summary>The type that a key names, or null.</summary>
    public static Type TypeOf(int key)
    {
        foreach (var pair in knownTypes)
            if (pair.Value == key)
                return pair.Key;
        return null;
    }

    protected override int GetKeyImpl(Type key)
    {
        return KeyOf(key);
    }

    protected override void Serialize(int key, object value, ProtoWriter dest)
    {
        _ = runtime.Value;
        serializeByKey(key, value, dest);
    }

    protected override object Deserialize(int key, object value, ProtoReader source)
    {
        _ = runtime.Value;
        return deserializeByKey(key, value, source);
    }
}
