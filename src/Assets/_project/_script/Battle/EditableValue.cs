/*
 * Holds a float edited through the attached input. Submitting parses the text into value, and
 * TryParse sets it to 0 when parsing fails. The label shows the value on enable, and the component
 * converts implicitly to float.
 */
using UnityEngine;

[RequireComponent(typeof(UIInput))]
public class EditableValue : MonoBehaviour
{
    public float value;

    public UILabel valueLabel;

    public static implicit operator float(EditableValue ev)
    {
        return ev.value;
    }

    void Awake()
    {
        EventDelegate ed = new EventDelegate(OnValueChange);
        GetComponent<UIInput>().onSubmit.Add(ed);
    }

    void OnEnable()
    {
        valueLabel.text = value.ToString();
    }

    public void OnValueChange()
    {
        float.TryParse(UIInput.current.value, out value);
    }

}
