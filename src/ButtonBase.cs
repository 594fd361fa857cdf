/*
 * Hooks the attached Button's click to the overridable OnClicked when enabled; SetText writes the
 * child label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonBase : MonoBehaviour
{
    private Button button;
    private Text text;

    private void OnEnable()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClicked);
        text = GetComponentInChildren<Text>();
    }

    private void OnDisable()
    {
        // Clears all listeners, so each re-enable adds OnClicked only once.
        button.onClick.RemoveAllListeners();
    }

    public virtual void OnClicked()
    {
    }

    public void SetText(string s)
    {
        text.text = s;
    }
}
