/*
 * An ingredient that can be clicked into the mortar while it sits on the menu; Init stores its
 * type and leaves it off the menu until SetOnMenu is called. On release it is handed to the
 * current object only if that object is named "Mortar" and accepts it, and then it lifts away and
 * leaves the menu; otherwise it shakes.
 */
using UnityEngine;
using DG.Tweening;

public class IngredientSpooky : MonoBehaviour
{
    [HideInInspector] public bool onMenu;

    [HideInInspector] public string ingredientType;

    public void Init(string ingType)
    {
        onMenu = false;
        ingredientType = ingType;
    }


    protected virtual void OnMouseUp()
    {
        if (onMenu)
        {
            bool shake = false;
            if (R.get.objHolder.currentObject.name == "Mortar")
            {
                // The cast relies on the name check above; any other object takes the shake
                // branch.
                if ((R.get.objHolder.currentObject as Mortar).CanReceiveIngredient())
                {
                    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
                    (R.get.objHolder.currentObject as Mortar).ReceiveIngredient(this);
                    transform.DOLocalMoveY(50, 0.2f).SetEase(Ease.OutCubic);
                    onMenu = false;
                }
                else
                {
                    shake = true;
                }
            }
            else
            {
                shake = true;
            }

            if (shake)
            {
                // Completing the previous shake first returns the rotation to rest before a new
                // shake starts.
                DOTween.Kill("ShakeIngredient", true);

                transform.DOShakeRotation(0.8f, new Vector3(30, 30, 0), 4, 0).SetId("ShakeIngredient");
            }
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        }
    }

    public void SetOnMenu()
    {
        onMenu = true;
    }

    private void OnMouseEnter()
    {
        // The click cursor shows only while the ingredient is selectable, but leaving always
        // restores the normal cursor.
        if (onMenu) R.get.SetCursorClick();
    }

    private void OnMouseExit()
    {
        R.get.SetCursorNormal();
    }
}
