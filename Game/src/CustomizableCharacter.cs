/*
 * Builds a layered 2D character outfit: each clothing category gets its own child GameObject with
 * a RawImage, which shows a texture or a frame animation. Callers record the wanted element per
 * category with ChangeElement or RemoveElement, which only marks the outfit dirty. Update then
 * rebuilds once every chosen element reports ready. The rebuild first shows or replaces each
 * category's image and sorts the layers by categoryDepth. It then hides categories that other
 * elements list in hideCategorys. Finally it moves reference counts from lastConfig to
 * currentConfig and makes lastConfig match.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 角色装扮
/// </summary>
public class CustomizableCharacter : MonoBehaviour {

	/// <summary>
	/// The outfit callers have asked for. Categories stay as keys even when cleared, holding null.
	/// </summary>
	private Dictionary<CharacterElement.ElementCategory, CharacterElement> currentConfig = new Dictionary<CharacterElement.ElementCategory, CharacterElement>(10);
	/// <summary>
	/// The outfit last built on screen, whose elements hold a reference taken during the rebuild.
	/// </summary>
	private Dictionary<CharacterElement.ElementCategory, CharacterElement> lastConfig = new Dictionary<CharacterElement.ElementCategory, CharacterElement>(10);

	//PRIVATE_PROPERTY
	private Dictionary<CharacterElement.ElementCategory, GameobjectByCategoryData> gameobjectByCategory = new Dictionary<CharacterElement.ElementCategory, GameobjectByCategoryData>(10);
	private List<GameObject> rendererListCache = new List<GameObject>(6);

	public int gender;

	public System.Action dressedUp { get; set; }
	


	/// <summary>
	/// Setup happens lazily: category GameObjects are only created the first time an element of
	/// that category is dressed.
	/// </summary>
	void Awake() {

	}

	// Update is called once per frame
	void Update () {
	    // Several ChangeElement calls made before the next ready frame end up as a single rebuild.
	    if (!needGenerate) {
		    return;
	    }

	    // The rebuild waits, frame after frame, until every non-null requested element is ready.
	    if (!IsBundleReady()) {
		    return;
	    }

	    if (needGenerate) {
		    DressupCharacter();
		    if (dressedUp != null) dressedUp();
	    }
	    needGenerate = false;
	}

	/// <summary>
	/// Null entries are cleared categories and do not block the rebuild.
	/// </summary>
	bool IsBundleReady(){
		foreach (var kv in currentConfig) {
			if (kv.Value == null) {
				continue;
			}
			if (!kv.Value.isReadyToUse()) {
				return false;
			}
		}
		return true;
	}

	bool needGenerate = false;
	int elementDirtyMask = 0;

	/// <summary>
	/// Rebuilds in three passes whose order matters. The second pass hides categories, and it must
	/// follow the first, because the first reactivates even unchanged layers.
	/// </summary>
	void DressupCharacter(){
		foreach (var kv in currentConfig) {
            CharacterElement lastElement = null;
            lastConfig.TryGetValue(kv.Key, out lastElement);
            DressupElement(lastElement, kv.Value);
        }

        // handle hideCategorys
        foreach (var current in currentConfig) {
            if (current.Value != null) {
                foreach (var hideItem in current.Value.hideCategorys) {
                    // An element never hides its own category.
                    if (hideItem == current.Key) continue;

                    CharacterElement ce = null;
                    GameobjectByCategoryData gc = null;
                    // A category is hidden only when it currently has an element and a layer
                    // object, so hiding an empty category is a no-op.
                    if (currentConfig.TryGetValue(hideItem, out ce) && gameobjectByCategory.TryGetValue(hideItem, out gc) && gc.item != null && ce != null) {
                        gc.item.SetActive(false);
                    }
                }
            }
        }

        foreach (var kv in currentConfig) {
            CharacterElement lastElement = null;
            lastConfig.TryGetValue(kv.Key, out lastElement);
            // On a change, the new element is AddRef'd before the old one is Released, and
            // lastConfig then takes the new value, so each element in lastConfig holds exactly one
            // reference from this component.
            if (lastElement != kv.Value) {
            
                if (kv.Value != null) {
                    kv.Value.AddRef();
                }

                if (lastElement != null) {
                    lastElement.Release();
                }
            }
            lastConfig[kv.Key] = kv.Value;
        }
	}

    /// <summary>
    /// Shows, swaps or hides one category's layer. When prev and current are the same, it only
    /// reactivates the layer, which undoes a hide from an earlier rebuild.
    /// </summary>
    void DressupElement(CharacterElement prev, CharacterElement current){
	    if (prev == current) {
		    if (prev != null) {
                GameobjectByCategoryData gc = null;
                gameobjectByCategory.TryGetValue(prev.category, out gc);
			    if (gc!=null) {
				    gc.item.SetActive(true);
			    }
		    }
		    return;
	    }
	    
	    // Both cannot be null here, since two nulls would have taken the equal branch above.
	    var categoryKey = (prev ?? current).category;

        GameobjectByCategoryData categoryData = null;
        gameobjectByCategory.TryGetValue(categoryKey, out categoryData);

	    if (prev != null && categoryData != null) {
		    categoryData.item.SetActive(false);
	    }
	    
	    if (current != null) {
		    if (categoryData == null) {
			    categoryData = new GameobjectByCategoryData();
                categoryData.characterElement = current;
                categoryData.item = new GameObject(current.category.ToString());
			    categoryData.item.transform.SetParent(this.transform, false);
		    }
		    else {
			    categoryData.characterElement = current;
		    }
            
		    // Moved to last first, so the depth search below does not see this layer's old
		    // position as lower than the others.
		    categoryData.item.transform.SetAsLastSibling();

		    // Starts at 15 and drops to the lowest sibling index among layers with a greater
		    // categoryDepth. Example: current depth 3, other layers with depth 5 at index 2 and
		    // depth 4 at index 4, giving 2. The layer goes before both and is drawn beneath them.
		    int selfPriority = 15;
		    foreach (var kv in this.gameobjectByCategory) {
			    if (current.categoryDepth < kv.Value.characterElement.categoryDepth) {
				    var siblingIndex = kv.Value.item.transform.GetSiblingIndex();
                    if (selfPriority > siblingIndex) {
					    selfPriority = siblingIndex;
				    }
			    }
		    }

            categoryData.item.transform.SetSiblingIndex(selfPriority);
		    categoryData.item.SetActive(true);

		    // Passing null clears the layer: it stays hidden, but its entry keeps the old
		    // characterElement.
		    GenerateElement(categoryData.item, current.materialName, current.objects);
	    }

	    gameobjectByCategory[categoryKey] = categoryData;
    }

	public class GameobjectByCategoryData {
		public GameObject item;
		public CharacterElement characterElement;
	}

    /// <summary>
    /// Looks up the path under the child named "Dummy".
    /// </summary>
    Transform GetJointByPath(string hierarchyPath) {
		return transform.Find("Dummy").Find(hierarchyPath);
	}

	/// <summary>
	/// Sets up the layer's RawImage from the element's objects. One object gives a still texture;
	/// more than one gives a frame animation.
	/// </summary>
	void GenerateElement(GameObject origin, string materialName, object[] bundle) {
		if (origin == null) {
			return;
		}
		if (bundle==null || bundle.Length <= 0) {
			return;
		}
		RawImage img = origin.GetComponent<RawImage>();
		if (img == null) {
			img = origin.AddComponent<RawImage>();
		}
		img.texture = bundle[0] as Texture;
        if(img.texture!=null)
		    img.texture.wrapMode = TextureWrapMode.Clamp;

		// A non-empty materialName that differs from the current material's name replaces the
		// material with a new one built from the shader of that name. An empty name clears it.
		if (img.material != null) {
            if (!string.IsNullOrEmpty(materialName)) {
                if(!img.material.name.Equals(materialName))
                {
                    img.material = new Material(Shader.Find(materialName));
                }
            }
            else {
			    img.material = null;
		    }
		}
		

		// An existing animation is paused and emptied even for a single-texture element, so a
		// former animation stops showing frames.
		USpriteAnimationForRawImage ani = origin.GetComponent<USpriteAnimationForRawImage>();
		if (ani != null) {
			ani.Pause();
			ani.frames.Clear();
		}
		if (bundle.Length > 1) {
			if (ani == null) {
				ani = origin.AddComponent<USpriteAnimationForRawImage>();
			}
			for (var i = 0; i < bundle.Length; ++i) {
				ani.frames.Add(bundle[i] as Texture);
			}
			// Frames are ordered by the integer after the last underscore in each texture name, so
			// every name must end in "_<number>" or int.Parse throws. Example: "walk_10" sorts
			// after "walk_2", unlike a string sort.
			ani.frames.Sort(
				delegate (Texture first, Texture second)
				{
					int firstMark = first.name.LastIndexOf("_");
					int firstFrame = int.Parse(first.name.Substring(firstMark + 1));
					int secondMark = second.name.LastIndexOf("_");
					int secondFrame = int.Parse(second.name.Substring(secondMark + 1));
					return firstFrame - secondFrame;
				});
			ani.Play();
		}

		img.enabled = true;
		// Fades alpha to 1 over 0.2 seconds, ignoring time scale.
		img.CrossFadeAlpha(1, 0.2f,true);

        // Each layer is sized 150×162, with its anchors and pivot at the bottom center of its
        // parent.
        img.rectTransform.sizeDelta = new Vector2(150, 162);
        img.rectTransform.pivot = new Vector2(0.5f, 0);   
       img.rectTransform.anchorMax = new Vector2(0.5f, 0);
       img.rectTransform.anchorMin = new Vector2(0.5f, 0);
    }

	private void OnDestroy()
	{
		// The references held are those taken for lastConfig, the outfit last shown; a pending
		// rebuild has taken none for currentConfig yet.
		foreach (var current in lastConfig) {
			if (current.Value != null) {
				current.Value.Release();
			}
		}
	}


    public void CleanRes()
    {
        // Releases the references taken for lastConfig and forgets them, so that neither a later
        // destroy nor the next rebuild releases them again.
        foreach (var current in lastConfig)
        {
            if (current.Value != null)
            {
                current.Value.Release();
            }
        }
        lastConfig.Clear();
    }

    public static CustomizableCharacter CreateEquips(Transform self) {
        // GetOrAdd is an extension method whose code is not included here.
        return self.GetOrAdd<CustomizableCharacter>();
    }

	/// <summary>
	/// Uses the element's own category, so element must not be null here.
	/// </summary>
	public void ChangeElement(CharacterElement element) {
		ChangeElement(element, element.category);
	}
    public void RemoveElement(CharacterElement.ElementCategory category)
    {
        // Clearing a category keeps its key with a null value, so the rebuild still visits it and
        // releases and hides the old element.
        currentConfig[category] = null;
        ChangeElement(null, category);
    }
    public CharacterElement FindElementByCategory(CharacterElement.ElementCategory category)
    {
        CharacterElement current = null;
        currentConfig.TryGetValue(category, out current) ;
        return current;
    }
	/// <summary>
	/// The element's own category wins over the argument. A mismatch is only logged. The change
	/// takes effect on the next ready Update.
	/// </summary>
	public void ChangeElement(CharacterElement element, CharacterElement.ElementCategory category) {

        if (element != null) {
            if (element.category != category) {
                UYi.Debugger.LogError("element {0} category {1} not match: {2} ", element.id, element.category, category);
            }
            category = element.category;
        }

        currentConfig[category] = element;
        needGenerate = true;
    }

	public CharacterElement GetCurrent(CharacterElement.ElementCategory category){
		CharacterElement current = null;
        currentConfig.TryGetValue(category, out current);
        return current;
	}

    /// <summary>
    /// Builds the server equip map. The key is each category cast to int, and the value is the code
    /// of the DressList item whose childID equals the element id. Elements with no matching dress
    /// item are left out.
    /// </summary>
    public protocol.v2.EquipInfo GetCurrentEquipInfo()
    {
        protocol.v2.EquipInfo equipInfo = new protocol.v2.EquipInfo();

        foreach (var item in currentConfig)
        {
            if (item.Value != null)
            {
                ItemInfo itemInfo = GameManager.Instance.ConfigManager.ItemConfig.DressList.Find((ItemInfo temp)=> { return temp.childID == item.Value.id; });
                if (itemInfo != null)
                {
                    protocol.v2.IntStrME keyValuePair = new protocol.v2.IntStrME();
                    keyValuePair.key = (int)item.Key;
                    keyValuePair.value = itemInfo.code;
                    equipInfo.equipMap.Add(keyValuePair);
                }
            }
        }
        return equipInfo;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy. Editing it does not set needGenerate.
    /// </summary>
    public Dictionary<CharacterElement.ElementCategory, CharacterElement> GetCurrentConfig()
    {
        return currentConfig;
    }
}
