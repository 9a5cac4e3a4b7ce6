/*
 * Fills the label with GameData.ContactData passed through ConvertSpecialToNewLine with € as the
 * marker.
 */
using UnityEngine;

public class Contact_MB : MonoBehaviour
{
    public UILabel Text;

    private void Start()
    {
        Text.text = GameDataHelper.ConvertSpecialToNewLine("€", GameData.ContactData);
    }
}
