using UnityEngine;
using UnityEngine.UI;

public class ToggleSwitch : MonoBehaviour
{
    public GameObject switchOn;
    public GameObject switchOff;
    private Toggle onOffSwitchToggle;

    public void Awake()
    {
    }

    // Show and hide the switch on and off on the value changed
    public void OnValueChanged()
    {
        // Both switches are reset first, so exactly one of on or off is ever shown.
        var switchedOn = gameObject.GetComponent<Toggle>().isOn;
        switchOff.SetActive(true);
        switchOn.SetActive(false);

        if (switchedOn)
        {
            switchOff.SetActive(false);
            switchOn.SetActive(true);
        }
    }
}
