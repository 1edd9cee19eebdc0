/*
 * Shows one character icon in the character list. It fills in the icon sprite, level label and
 * rarity stars from a ModelData_Character. Characters placed in any team get an in-use banner and
 * a grey tint. Clicks are forwarded to the Page_Characters_Home component.
 */
using UnityEngine;
using TMPro;
using System.Linq;
using DarkTonic.MasterAudio;

public class ListItem_Character : MonoBehaviour
{
    public List_RarityStars ListRarityStars;
    public TextMeshProUGUI TextLevel;
    public UnityEngine.UI.Image InUseBannerImage;

    private ModelData_Character _assignedCharacter;
    private UnityEngine.UI.Image _iconImage;

    // Use this for initialization
    void Awake() {
        _iconImage = transform.FindChild("Icon").GetComponent<UnityEngine.UI.Image>();
    }

    public void SetCharacter(ModelData_Character character)
    {
        // Looks the icon up again if Awake has not set it yet, so SetCharacter also works when
        // called before Awake has run.
        if (_iconImage == null)
        {
            _iconImage = transform.FindChild("Icon").GetComponent<UnityEngine.UI.Image>();
        }

        _assignedCharacter = character;

        // The sprite name is built from SpriteIndex; for example, index 12 gives
        // "character_icon_12".
        _iconImage.SetSprite("character_icon_" + character.CharacterModel.SpriteIndex);

        //LEVEL LABEL
        TextLevel.text = ResourceStringHelpers.GetCharacterLevelLabelFormatted(character.CharacterLevel, character.CharacterModel.MaxLevel,19,24);

        ListRarityStars.SetRarityStarsCenterd(character.CharacterModel.Rarity);

        //Check team
        if (Reg.Instance.CharacterTeams.Any(q => q.CharacterSaveKey == character.CharacterSaveKey))
        {
            InUseBannerImage.gameObject.SetActive(true);
            _iconImage.color = UnityHelper.ConvertHexToColor("D2D2D2FF");
        }
        else
        {
            InUseBannerImage.gameObject.SetActive(false);
            _iconImage.color = Color.white;
        }

    }

    public void Button_IconClicked()
    {
        MasterAudio.PlaySound("ui_page_onAppear");
        // Passes the assigned character, which stays null if SetCharacter was never called.
        MenuScene_InterfaceManager.Instance.Page_Characters_Home.GetComponent<Page_Characters_Home>().CharacterIconClicked(_assignedCharacter);
    }

}
