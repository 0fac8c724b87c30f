/*
 * Forwards each click to another Button's listeners instead of playing the base click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCopier : BaseButton
{
    public Button button;

    protected override void OnClick()
    {
        button.onClick.Invoke();
    }
}
