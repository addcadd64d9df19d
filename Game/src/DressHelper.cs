/*
 * Applies equipment data to a CustomizableCharacter by looking up character elements in the config
 * databases held by GameManager. The ID-list overloads equip each element they find and ignore
 * unknown IDs. The player and EquipInfo overloads all lead to one ChangeDress, which sets every
 * slot in the equip map and then clears each category from a fixed set that the map did not
 * mention.
 */
using protocol.v2;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using Debug = UnityEngine.Debug;
public static class DressHelper
{

    /// <summary>
    /// Each ID is looked up in ElementsDB, and IDs with no element are skipped silently, so an
    /// empty list or a list of unknown IDs leaves the character unchanged.
    /// </summary>
    public static void ChangeDressById(this CustomizableCharacter character, List<int> elementIDList)
    {
        foreach (var itemID in elementIDList)
        {
            CharacterElement element = GameManager.Instance.ConfigManager.ElementsDB.GetCharacterElementById(itemID);
            if (element == null)
            {
                continue;
            }
            character.ChangeElement(element);
        }
    }

    public static void ChangeDress(RemotePlayerInfo player,CustomizableCharacter character)
    {
        ChangeDress(player.equips, character);
    }
    public static void ChangeDress(LocalPlayerInfo player, CustomizableCharacter character)
    {
        ChangeDress(player.equips, character);
    }

    public static void ChangeDress(this CustomizableCharacter character, EquipInfo equip)
    {
        ChangeDress(equip, character);
    }

    //通过ID换装
    public static void ChangeDress(EquipInfo equip, CustomizableCharacter character)
    {
        try
        {
            // Categories still in this list after the loop are cleared, so a slot absent from the
            // equip map does not keep a piece from a previous outfit.
            var categoryList = new List<CharacterElement.ElementCategory>();

            categoryList.Add(CharacterElement.ElementCategory.RAHMEN);
            categoryList.Add(CharacterElement.ElementCategory.FEATURE);
            categoryList.Add(CharacterElement.ElementCategory.EYE);
            categoryList.Add(CharacterElement.ElementCategory.FACE_UP);
            categoryList.Add(CharacterElement.ElementCategory.FACE_MIDDLE);
            categoryList.Add(CharacterElement.ElementCategory.FACE_BELOW);
            categoryList.Add(CharacterElement.ElementCategory.HAIR);
            categoryList.Add(CharacterElement.ElementCategory.EAR);
            categoryList.Add(CharacterElement.ElementCategory.HAIR_1_ORNAMENT);
            categoryList.Add(CharacterElement.ElementCategory.HAIR_2_ORNAMENT);
            categoryList.Add(CharacterElement.ElementCategory.COVERAGE);   

            for (int i = 0; i < equip.equipMap.Count; i++)
            {
                // A value of "0" marks an empty slot. Any other value is an item ID, mapped
                // through ItemConfig to a dress ID and then to an element; the map key is cast to
                // the category to fill.
                if (!equip.equipMap[i].value.Equals("0"))
                {
                    
                character.ChangeElement(
                    GameManager.Instance.ConfigManager.ElementsDB.
                    GetCharacterElementById(
                        GameManager.Instance.ConfigManager.ItemConfig.GetDressIDByItemID(equip.equipMap[i].value)
                        ), (CharacterElement.ElementCategory)(equip.equipMap[i].key));

                }
                else
                {
                    character.ChangeElement(null, (CharacterElement.ElementCategory)(equip.equipMap[i].key));
                }

                // Example: a map with HAIR set and EYE at "0" sets the hair, clears the eyes and
                // leaves the other nine listed categories to be cleared below.
                categoryList.Remove((CharacterElement.ElementCategory)(equip.equipMap[i].key));
            }

            for(int i=0;i< categoryList.Count; i++)
            {
                character.ChangeElement(null, categoryList[i]);
            }
        }
        catch
        {
            // Any exception ends the update part-way: slots changed before it stay changed, and
            // only this message is logged.
            Debug.LogError("change dress failed.");
        }

    }
    public static void ChangeDress(int[] idList, CustomizableCharacter character)
    {
        foreach (var itemID in idList)
        {
            CharacterElement element = GameManager.Instance.ConfigManager.ElementsDB.GetCharacterElementById(itemID);
            if (element == null)
            {
                continue;
            }
            character.ChangeElement(element);
        }
    }

    public static void ChangeDressEvent(CustomizableCharacter character)
    {

    }

}
