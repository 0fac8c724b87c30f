/*
 * A button-backed toggle that stores an on/off state and swaps an icon sprite to match.
 * SetActiveToggle records the state and shows inactiveState while active and activeState while
 * inactive. ToggleActive flips the state.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ToggleButton : MonoBehaviour
{
    #region Data Members
    public Sprite activeState;
    public Sprite inactiveState;

    public Image iconToChange;

    /// <summary>
    /// Looked up on every access. RequireComponent guarantees the Button exists.
    /// </summary>
    public Button button{get{return this.GetComponent<Button>();}}
    public Sprite activeSprite{get; protected set;}
    public bool isActive{get; protected set;}
    #endregion

    #region Methods
    public virtual void SetActiveToggle(bool setAsActive)
    {
        isActive = setAsActive;
        this.activeSprite = (setAsActive)? inactiveState: activeState;
        this.iconToChange.sprite = this.activeSprite;
    }

    public void ToggleActive()
    {
        SetActiveToggle(!isActive);
    }
    #endregion
}
