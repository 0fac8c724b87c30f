/// <summary>
/// Contract for a button with a trigger event, sprite swaps and show/hide.
/// </summary>
public interface IVirtualButton
{
    event System.Action onButtonTriggerEvent;
    void SetDepressedSprite();
    void SetBaseSprite();
    void ShowButton();
    void HideButton();
}
