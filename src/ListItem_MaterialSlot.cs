/*
 * Shows a material slot in the lab screens. It displays an enhancement, socket or evolution
 * material icon, or an empty-slot sprite. The click handlers set the character-list instruction
 * text; the enhance and socket handlers also call the matching lab page's OnClick_PickMaterial.
 * The slot ID is stored here but not read anywhere in this class.
 */
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

public class ListItem_MaterialSlot : MonoBehaviour
{
    public UnityEngine.UI.Image MaterialSprite;
    public TextMeshProUGUI TextNumberOwned;
    public Sprite EmptySlotSprite;  

    //Assigned Material
    private int _materialSlotID;  

    public void SetEnhancementMaterial(ModelData_Character material)
    {
        MaterialSprite.gameObject.SetActive(true);
        // Enhancement slots hide the owned count.
        TextNumberOwned.gameObject.SetActive(false);
        MaterialSprite.SetSprite("character_icon_" + material.CharacterModel.SpriteIndex);
    }

    public void SetSocketMaterial(ModelData_Character material)
    {
        MaterialSprite.gameObject.SetActive(true);
        // Leaves TextNumberOwned in whatever state it was, unlike SetEnhancementMaterial.
        MaterialSprite.SetSprite("character_icon_" + material.CharacterModel.SpriteIndex);
    }

    public void SetEvolutionMaterial(Model_Character material, int numberOwned, int numberOwnedAndAvailble)
    {
        MaterialSprite.gameObject.SetActive(true);
        TextNumberOwned.gameObject.SetActive(true);

        TextNumberOwned.text = "<size=23>Owned:</size> " + numberOwned;
        MaterialSprite.SetSprite("character_icon_" + material.SpriteIndex);

        // The fade depends only on the available count. For example, numberOwned 2 with
        // numberOwnedAndAvailble 0 shows "Owned: 2" on an icon faded to 30% alpha.
        if (numberOwnedAndAvailble == 0)
        {
            MaterialSprite.color = new Color(1f, 1f, 1f, 0.3f);
        }
        else
        {
            MaterialSprite.color = new Color(1f, 1f, 1f, 1f);
        }

    }

    public void SetBlankMaterialSlot()
    {
        // The null check lets this run on slot prefabs that have no count label.
        if (TextNumberOwned != null)
        {
            TextNumberOwned.gameObject.SetActive(false);
        }
        MaterialSprite.sprite = EmptySlotSprite;
        // Resets alpha so a slot faded by SetEvolutionMaterial shows its empty sprite at full
        // opacity.
        MaterialSprite.color = new Color(1f, 1f, 1f, 1f);
    }

    public void SetMaterialSlot(int slotID)
    {
        _materialSlotID = slotID;
    }

    public void OnClick_OpenMaterialScreen_Evolve()
    {
        MasterAudio.PlaySound("ui_page_onAppear");
        // The evolve handler only sets the instruction text; unlike the other two, it calls no
        // page method.
        MenuScene_InterfaceManager.Instance.SetCharacterListInstructions("Choose Evolution Material");
    }

    //Open the character list
    public void OnClick_OpenMaterialScreen_Enhance()
    {
        MasterAudio.PlaySound("ui_page_onAppear");
        MenuScene_InterfaceManager.Instance.SetCharacterListInstructions("Choose Ehancement Material");
        MenuScene_InterfaceManager.Instance.Page_Lab_EnhanceCharacter.GetComponent<Page_Lab_EnhanceCharacter>().OnClick_PickMaterial();
    }

    public void OnClick_OpenMaterialScreen_Socket()
    {
        MasterAudio.PlaySound("ui_page_onAppear");
        MenuScene_InterfaceManager.Instance.SetCharacterListInstructions("Choose Socket Material");
        MenuScene_InterfaceManager.Instance.Page_Lab_SocketCharacter.GetComponent<Page_Lab_SocketCharacter>().OnClick_PickMaterial();

    }

}
