/*
 * Listens to the Toggle on the same GameObject and shows Menu while it is on and Panel while it is
 * off, never both at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchPanels : MonoBehaviour
{
    public GameObject Menu;
    public GameObject Panel;

    private void Awake()
    {
        Toggle t = GetComponent<Toggle>();
        t.onValueChanged.AddListener(OnToggleClick);
    }


    public void OnToggleClick(bool isActive)
    {
        Menu.SetActive(isActive);
        Panel.SetActive(!isActive);
    }
}
