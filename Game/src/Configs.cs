/*
 * Defines configuration data parsed from JSON with SimpleJSON and a MonoBehaviour that loads and
 * caches it. On Start, ConfigManager reads the sensitive words, VarConfig and locale text. Most
 * other configs are built the first time their property is read, each from a text asset fetched
 * through LoadConfigText. ElementDatabase turns a JSON array into CharacterElement entries indexed
 * by id. Each element downloads its own asset bundle on demand and destroys the loaded objects
 * when its reference count falls to zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PriteNor;
using SimpleJSON;

#region Config
/// <summary>
/// Field-only attribute that carries a condition string in Cond; what the string means is up to the
/// code that reads the attribute.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ConditionStatsAttribute : Attribute {

    public ConditionStatsAttribute(string cond) {
        Cond = cond;
    }

    public string Cond { get; private set; }
}


/// <summary>
/// One dressable character part, loaded from JSON by ElementDatabase.Load. Its Unity objects arrive
/// asynchronously and are shared by reference count.
/// </summary>
public class CharacterElement {
    public int id;
    public string bundleName;
    public ElementCategory category;

    public enum CharacterGender {
        Female,
        Male,
        Both
    }
    public CharacterGender gender = CharacterGender.Both;
    /// <summary>
    /// Category values are spaced by ten so that addDepth can order parts inside a category. For
    /// example, EAR starts at 70, so HAIR (60) can take an addDepth of 0 to 9 and still stay below
    /// every ear.
    /// </summary>
    public enum ElementCategory {
        INVALID = 0,
        RAHMEN = 1,
        FEATURE = 10,
        EYE = 20,
        FACE_BELOW = 30,
        FACE_UP = 40,
        FACE_MIDDLE = 50,
        HAIR = 60,
        EAR = 70,
        HAIR_1_ORNAMENT = 80,
        HAIR_2_ORNAMENT = 90,
        COVERAGE = 100,
        SUIT = 1000,
    }
    public List<ElementCategory> hideCategorys = new List<ElementCategory>();
    public string materialName;
    public string sitEffectName;
    public Vector2 imagePos;
    /// <summary>
    /// Returns the full bundleName, including any '@' suffix; Exists matches against this value.
    /// </summary>
    public string name { get { return bundleName; } }

    /// <summary>
    /// Set once a download has started, so that isReadyToUse does not start another while the
    /// callback is pending. Only Release clears it.
    /// </summary>
    [NonSerialized]
    private bool isRequest;
    /// <summary>
    /// Counts AddRef calls that have not yet been matched by Release.
    /// </summary>
    private int refCount;
    public int addDepth;

    /// <summary>
    /// Sort depth of the part. For example, HAIR (60) with addDepth 3 gives 63.
    /// </summary>
    public int categoryDepth {
        get {
            return (int)category + addDepth;
        }
    }

    public UnityEngine.Object[] objects;

    /// <summary>
    /// Both ornament slots share hairOrnament. COVERAGE, SUIT, INVALID and any unnamed numeric
    /// value fall through to None.
    /// </summary>
    public CategoryLabel categoryLabel {
        get {
            if (category == ElementCategory.EAR) {
                return CategoryLabel.ear;
            } else if (category == ElementCategory.EYE) {
                return CategoryLabel.eye;
            } else if (category == ElementCategory.FACE_BELOW) {
                return CategoryLabel.faceBelow;
            } else if (category == ElementCategory.FACE_MIDDLE) {
                return CategoryLabel.faceMiddle;
            } else if (category == ElementCategory.FACE_UP) {
                return CategoryLabel.faceUp;
            } else if (category == ElementCategory.FEATURE) {
                return CategoryLabel.face;
            } else if (category == ElementCategory.HAIR) {
                return CategoryLabel.hair;
            } else if (category == ElementCategory.RAHMEN) {
                return CategoryLabel.rahmen;
            } else if (category == ElementCategory.HAIR_1_ORNAMENT || category == ElementCategory.HAIR_2_ORNAMENT) {
                return CategoryLabel.hairOrnament;
            }
            return CategoryLabel.None;
        }
    }

    /// <summary>
    /// FEATURE, HAIR and RAHMEN cannot be removed. Every other category can, including INVALID.
    /// </summary>
    public bool CanTakeOff {
        get {
            return category != ElementCategory.FEATURE && category != ElementCategory.HAIR && category != ElementCategory.RAHMEN;
        }
    }

    /// <summary>
    /// Meant to be polled. The first call starts the download and returns false until the callback
    /// fills objects. If the download fails, objects stays null and isRequest stays true, so no new
    /// request is made until Release resets the flag.
    /// </summary>
    public bool isReadyToUse() {
        if (objects == null && !isRequest) {
            RequestBundle();
        }

        return objects != null;
    }

    public void AddRef() {
        refCount++;
    }

    /// <summary>
    /// When the count reaches zero or below, each live loaded object is destroyed. DestroyImmediate
    /// with true is used so that assets can be destroyed as well. The count is then clamped to 0 so
    /// that surplus Release calls cannot drive it negative, and isRequest is cleared so that the
    /// next isReadyToUse call downloads again.
    /// </summary>
    public void Release() {
        refCount--;
        if (refCount <= 0) {
            if (objects != null) {
                foreach (var o in objects) {
                    // Unity's bool conversion treats both null and already destroyed objects as
                    // false.
                    if (!o) continue;
                    GameObject.DestroyImmediate(o, true);
                }
            }
            objects = null;
            refCount = 0;
            isRequest = false;
        }
    }

    /// <summary>
    /// Returns early only when objects are already loaded; it does not check isRequest. Going
    /// through isReadyToUse is what prevents repeat requests.
    /// </summary>
    public void RequestBundle() {
        if (objects != null) {
            return;
        }
        // The URL drops any '@' suffix. On success every asset in the bundle is loaded into
        // objects; on failure only a warning with the URL is logged.
        WebAssetManager.RequestWebAsset(url, typeof(AssetBundle), (result, mainAsset) => {
            if (result) {
                objects = ((AssetBundle)mainAsset.Asset).LoadAllAssets();
            } else {
                Debug.LogWarning("资源出错:" + url);
            }
        });
        isRequest = true;
    }

    public static bool isRequestDependence = false;
    public static UnityEngine.Object[] dependency;

    /// <summary>
    /// Returns the part before the last '@'. For example, "chars/a@hat" gives "chars/a". With no
    /// '@', or with '@' only at index 0, the whole name is returned.
    /// </summary>
    public string url {
        get {
            int pos = bundleName.LastIndexOf('@');
            if (pos > 0) {
                return bundleName.Substring(0, pos);
            } else {
                return bundleName;
            }

        }
    }

    /// <summary>
    /// Returns the part after the last '@'. For example, "chars/a@hat" gives "hat". With no '@',
    /// LastIndexOf gives -1, plus 1 is 0, so the whole name is returned.
    /// </summary>
    public string prefabName {
        get {
            return bundleName.Substring(bundleName.LastIndexOf('@') + 1);
        }
    }
}


public class DefaultDress {
}

public class ElementDatabase {
    public List<CharacterElement> elements = new List<CharacterElement>();
    private Dictionary<int, CharacterElement> elementById = new Dictionary<int, CharacterElement>(); 

    /// <summary>
    /// Expects a JSON array of element objects. Gender and category are cast straight from
    /// integers, so a number outside the enums becomes an unnamed enum value.
    /// </summary>
    public void Load(string dressJson) {
        var elementsJSON = JSON.Parse(dressJson);
        for (int i = 0; i < elementsJSON.Count; i++) {
            CharacterElement element = new CharacterElement();
            JSONNode node = elementsJSON[i];
            element.bundleName = node["bundle"].Value;
            element.materialName = node["materialName"].Value;
            element.sitEffectName = node["sitEffectName"].Value;
            element.id = node["id"].AsInt;
            element.gender = (CharacterElement.CharacterGender)node["gender"].AsInt;
            element.category = (CharacterElement.ElementCategory)node["category"].AsInt;
            element.addDepth = node["addDepth"].AsInt;
            var imagePosArr = node["imagePos"].AsArray;
            if(imagePosArr != null) {
                // The position is read only when imagePos is an array, and that array then needs
                // at least two entries.
                element.imagePos = new Vector2(imagePosArr[0].AsFloat, imagePosArr[1].AsFloat);
            }
            var hideCategorys = node["hideCategorys"].AsArray;
            foreach (JSONNode category in hideCategorys) {
                element.hideCategorys.Add((CharacterElement.ElementCategory)category.AsInt);
            }
            elements.Add(element);
        }
        // The index is built after every element has been parsed. With duplicate ids, the later
        // entry wins the lookup, while both stay in elements.
        foreach (var item in elements) {
            elementById[item.id] = item;
        }
    }

    /// <summary>
    /// Linear search over elements that returns the first whose full bundleName equals name, or
    /// null.
    /// </summary>
    CharacterElement Exists(string name) {
        foreach (var item in elements) {
            if (item.name == name) {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null for an unknown id, because TryGetValue leaves element at its default.
    /// </summary>
    public CharacterElement GetCharacterElementById(int id) {
        CharacterElement element = null;
        if(elementById.TryGetValue(id, out element)) {
            return element;
        }
        return element;
    }
}

#endregion Config

#region Address
public class ConfigItem
{
    public int timeLimit;
    public string code;
    public int count;
    public string des;
}

public class CityConfig {
    List<Province> province = new List<Province>();
    public class Province {
        public string name;
        public List<City> citys = new List<City>();
    }

    public class City {
        public string name;
        public List<string> county = new List<string>();
    }

    /// <summary>
    /// Expects an array of provinces, each with "name" and a "city" array. Each city holds a "name"
    /// and an "area" array of strings, and the JSON nodes convert implicitly to string.
    /// </summary>
    public CityConfig(string json) {
        JSONNode node = JSON.Parse(json);
        for (int i = 0; i < node.Count; i++) {
            JSONNode provinceNode = node[i];
            Province p = new Province();
            p.name = provinceNode["name"];
            for (int j = 0; j < provinceNode["city"].Count; j++) {
                JSONNode cityNode = provinceNode["city"][j];
                City ct = new City();
                ct.name = cityNode["name"];
                for (int k = 0; k < cityNode["area"].Count; k++) {
                    ct.county.Add(cityNode["area"][k]);
                }
                p.citys.Add(ct);
            }
            province.Add(p);
        }
    }

    /// <summary>
    /// Hands out the internal list itself, so changes made by a caller affect this config.
    /// </summary>
    public List<Province> GetProvince() {
        return province;
    }
}

public partial class ConfigManager : MonoBehaviour {
    private const string CONFIG_URL_ROOT = "Config/";
    private string sensitiveWords;

    private VarConfig varConfig;
    private ItemConfig itemConfig;
    private RandomNameConfig randomNameConfig;
    private StoreConfig storeConfig;
    private ElementDatabase elementDB;
    private QuestConfig questConfig;
    private SystemSettingConfig systemSettingConfig;
    private CityConfig cityConfig;
    public UnityEngine.Object[] Assets { get; set; }
    /// <summary>
    /// Filled with GameConfig.ConfigVersion by LoadConfig; for a version of 3 this gives
    /// "config/3".
    /// </summary>
    private const string maincfg = "config/{0}";

    /// <summary>
    /// SensitiveWords and VarCfg stay null until Start has run InitConfig. The other configs do not
    /// depend on Start, because they load on demand.
    /// </summary>
    void Start() {
       InitConfig();
    }

    public string SensitiveWords {
        get {
            return sensitiveWords;
        }
    }

    public VarConfig VarCfg {
        get {
            return varConfig;
        }
    }

    /// <summary>
    /// Each lazy property parses its text asset once and caches the result. A missing asset yields
    /// an empty string, which is parsed and cached just the same.
    /// </summary>
    public ItemConfig ItemConfig {
        get {
            if (itemConfig == null) {
                itemConfig = new ItemConfig(LoadConfigText("itemConfig"));
            }
            return itemConfig;
        }
    }

    public RandomNameConfig RandomNameConfig {
        get {
            if(randomNameConfig == null) {
                randomNameConfig = new RandomNameConfig(LoadConfigText("randomNameConfig"));
            }
            return randomNameConfig;
        }
    }

    public StoreConfig StoreConfig {
        get {
            if(storeConfig == null) {
                storeConfig = new StoreConfig(LoadConfigText("storeConfig"));
            }
            return storeConfig;
        }
    }

    /// <summary>
    /// Reads the "dressConfig" asset, and the database is loaded only once.
    /// </summary>
    public ElementDatabase ElementsDB {
        get {
            if(elementDB == null) {
                elementDB = new ElementDatabase();
                elementDB.Load(LoadConfigText("dressConfig"));
            }
            return elementDB;
        }
    }

    /// <summary>
    /// Built from the "taskConfig" asset, not from one named after the property.
    /// </summary>
    public QuestConfig QuestConfig {
        get {
            if(questConfig == null) {
                questConfig = new QuestConfig(LoadConfigText("taskConfig"));
            }
            return questConfig;
        }
    }

    public SystemSettingConfig SystemSettingConfig {
        get {
            if (systemSettingConfig == null) {
                systemSettingConfig = new SystemSettingConfig(LoadConfigText("systemSetting")); 
            }
            return systemSettingConfig;
        }
    }

    public CityConfig CityConfig {
        get {
            if (cityConfig == null) {
                cityConfig = new CityConfig(LoadConfigText("citydata"));
            }
            return cityConfig;
        }
    }

    #region API
    /// <summary>
    /// initFinish runs only after a successful download, which replaces Assets. A failed request
    /// invokes no callback at all.
    /// </summary>
    public void LoadConfig( Action initFinish ) {
        string url = string.Format(maincfg, GameConfig.ConfigVersion);
        WebAssetManager.RequestWebAsset(url, typeof(AssetBundle), (result, mainAsset) => {
            if (result) {
                var ab = (mainAsset.Asset as AssetBundle);
                Assets = ab.LoadAllAssets();
                if (initFinish != null)
                    initFinish();
            }
        });
    }
    #endregion

    /// <summary>
    /// sensitiveWords must be assigned before WordFilter.Init. That call reads the words back
    /// through GameManager.Instance.ConfigManager, so it sees them only when that instance is this
    /// component.
    /// </summary>
    void InitConfig() {
        sensitiveWords = LoadConfigText("sensitiveWord");
        varConfig = new VarConfig(LoadConfigText("varConfig"));
        L10N.Init(LoadConfigText("locale"));
        WordFilter.Init(GameManager.Instance.ConfigManager.SensitiveWords);
    }

    /// <summary>
    /// Returns the asset's text, or an empty string when Load returns null or a destroyed object.
    /// </summary>
    string LoadConfigText(string name) {
        var handler = Load<TextAsset>(name);
        if(handler) {
            return handler.text;
        }
        return string.Empty;
    }

    void OnDisable() {
    }
}

/// <summary>
/// Maps item codes from JSON to child ids. Reading ItemConfig here triggers its lazy load.
/// </summary>
public class DefaultDressConfig {
    public int[] femaleDress;
    public int[] maleDress;

    public DefaultDressConfig(string json) {
        var itemConfig = GameManager.Instance.ConfigManager.ItemConfig;
        JSONNode node = JSON.Parse(json);
        var femaleNode = node["femaleDress"].AsArray;
        var maleNode = node["maleDress"].AsArray;
        // The arrays match the JSON lengths, and an unknown code leaves 0 in its slot. This keeps
        // each position aligned with its position in the JSON.
        femaleDress = new int[femaleNode.Count];
        maleDress = new int[maleNode.Count];

        for (int i = 0; i < femaleNode.Count; i++) {
            var item = itemConfig.GetItemInfo(femaleNode[i].Value);
            if(item != null) {
                femaleDress[i] = item.childID;
            }
        }
        for (int i = 0; i < maleNode.Count; i++) {
            var item = itemConfig.GetItemInfo(maleNode[i].Value);
            if(item != null) {
                maleDress[i] = item.childID;
            }
        }
    }
}

public class Item {
    public string ID;
    public ItemInfo Info;
    public int Count;
    public long validityTime;
}
#endregion
