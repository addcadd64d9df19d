/*
 * Lets a preview character carry prefab instances attached to named bones in its own hierarchy.
 * Each PreviewInfo pairs a bone name with one prefab. Setting a new prefab first removes the old
 * instance from that bone by name, then instantiates the new one under it. Reset fills the list
 * with default slots, and FindBone provides the depth-first bone search that both removal and
 * instantiation rely on.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System;
using System.Collections.Generic;

public class DressPreview : MonoBehaviour
{
    /// <summary>
    /// 部件数据
    /// </summary>
    [Serializable]
    public class PreviewInfo
    {
        public string PartName;

        [SerializeField]
        public GameObject Prefab;

        /// <summary>
        /// Name of the bone the instance is parented to, searched for anywhere below this
        /// component's transform.
        /// </summary>
        public string bindSocket;

        public GameObject SetPrefab(DressPreview preview, GameObject prefab)
        {
            // The old instance is found by the old prefab's name, so it must be removed before
            // Prefab is overwritten. Passing null only removes the old instance and returns null.
            if (Prefab)
            {
                preview.RemovePrefab(bindSocket, Prefab.name);
            }

            Prefab = prefab;

            if (Prefab)
            {
                return preview.InstantiatePrefab(bindSocket, Prefab);
            }
            return null;

        }
    }

    public List<PreviewInfo> parts = new List<PreviewInfo>();

    /// <summary>
    /// 将部件卸载
    /// </summary>
    public void RemovePrefab(string bindSocket, string prefabName)
    {
        Transform socket = FindBone(transform, bindSocket);

        if (socket)
        {
            // Transform.Find with a plain name checks direct children only, and the first child
            // with that name is destroyed. Parts sharing a bone, such as the two on Bip001 Head,
            // are told apart only by prefab name.
            Transform part = socket.Find(prefabName);
            if (part)
                DestroyImmediate(part.gameObject);
        }
    }

    /// <summary>
    /// 实例化部件
    /// </summary>
    public GameObject InstantiatePrefab(string bindSocket, GameObject prefab)
    {
        GameObject go = GameObject.Instantiate<GameObject>(prefab);
        // The instance keeps the prefab's name, without Unity's "(Clone)" suffix, so that
        // RemovePrefab can find it later.
        go.name = prefab.name;
        // The prefab's position becomes the offset from the bone. If the bone is missing,
        // FindBone returns null and the instance is left at scene root.
        go.transform.SetParent(FindBone(transform, bindSocket), false);
        return go;
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the Inspector. It replaces any
    /// configured parts with these 22 empty slots, and three of the bones each serve two slots.
    /// </summary>
    void Reset()
    {
        parts.Clear();
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 Spine2", Prefab = null, PartName = "背部" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 Footsteps", Prefab = null, PartName ="漂浮" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 L Foot", Prefab = null, PartName = "左脚掌" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 R Foot", Prefab = null, PartName = "右脚掌" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 Footsteps", Prefab = null, PartName = "脚饰" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 R Calf", Prefab = null, PartName = "右腿下" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 L Calf", Prefab = null, PartName = "左腿下" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 R Thigh", Prefab = null, PartName = "右腿上" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 L Thigh", Prefab = null, PartName = "左腿上" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 R Hand", Prefab = null, PartName = "手持右" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 L Hand", Prefab = null, PartName = "手持左" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 R Finger2", Prefab = null, PartName = "右手指" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 L Finger2", Prefab = null, PartName = "左手指" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 R Forearm", Prefab = null, PartName = "右手臂下" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 L Forearm", Prefab = null, PartName = "左手臂下" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 R UpperArm", Prefab = null, PartName = "右手臂上" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 L UpperArm", Prefab = null, PartName = "左手臂上" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 Spine2", Prefab = null, PartName = "胸章" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 R Clavicle", Prefab = null, PartName = "右肩" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 L Clavicle", Prefab = null, PartName = "左肩" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 Head", Prefab = null, PartName = "面具" });
        parts.Add(new PreviewInfo() { bindSocket = "Bip001 Head", Prefab = null, PartName = "帽子" });
    }

    /// <summary>
    /// Depth-first, pre-order search that also tests the starting transform itself and returns the
    /// first match or null. Example: with Bip001 Head under Bip001 Neck under the root, the root
    /// and Neck are checked before Head is returned.
    /// </summary>
    private Transform FindBone(Transform current, string boneName)
    {
        if (current.name == boneName)
        {
            return current;
        }
        for (int i = 0; i < current.childCount; i++)
        {
            Transform trans = FindBone(current.GetChild(i), boneName);
            if (trans)
                return trans;
        }
        return null;
    }

}
