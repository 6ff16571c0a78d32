/*
 * Button handler that writes both dropdowns' selected indices into a label, or an error message
 * when the placeholder dropdown has no selection.
 */
using TMPro;
using UnityEngine;

public class DropdownSample : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    [SerializeField]
    private TMP_Dropdown dropdownWithoutPlaceholder;

    [SerializeField]
    private TMP_Dropdown dropdownWithPlaceholder;

    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked; a value of -1 is treated as no selection.
        if (dropdownWithPlaceholder.value > -1)
        {
            text.text = "Selected values:\n"

            + dropdownWithoutPlaceholder.value.ToString()
            + " - "
            + dropdownWithPlaceholder.value.ToString();
        }
        else
            text.text = "Error: Please make a selection";
    }
}
