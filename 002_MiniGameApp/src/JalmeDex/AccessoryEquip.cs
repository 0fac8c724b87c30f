/*
 * A draggable accessory icon on a UI canvas. While the left mouse button is held it follows the
 * pointer. On release it checks whether the pointer is over the pet's avatar, calls the callback
 * set through SetToCallOnEquip if so, and destroys itself either way. Start caches the enclosing
 * canvas, which Update needs for the pointer conversion. GetSprite supplies the accessory image
 * for a given pet kind.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
    public class AccessoryEquip : EquippableItem
    {
        public Sprite selectionIcon;
        public AccessoryType accessoryType;
        public Sprite mouseSprite;
        public Sprite birdSprite;
        public Sprite turtleSprite;
        public Sprite kittenSprite;
        public Sprite puppySprite;
        public Sprite duckSprite;
        public Sprite frogSprite;

        Canvas canvas;
        RectTransform canvasTransform;
        RectTransform rectTransform;

        /// <summary>
        /// Must be set before the icon is released over the avatar, because Update invokes it
        /// directly.
        /// </summary>
        System.Action<AccessoryEquip> toCallOnEquip;

        public void SetToCallOnEquip(System.Action<AccessoryEquip> toCall)
        {
            toCallOnEquip = toCall;
        }

        virtual protected void Start()
        {
            canvas = this.GetComponentInAncestors<Canvas>();
            canvasTransform = canvas.transform as RectTransform;
            rectTransform = transform as RectTransform;
            GetComponent<Image>().sprite = selectionIcon;
        }

        virtual protected void Update()
        {
            if (Input.GetMouseButton(0))
            {
                Vector2 localPos;
                // Converts the screen pointer into the canvas's local space using the canvas
                // camera, then back to world space to place the icon under the pointer.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasTransform, Input.mousePosition, canvas.worldCamera, out localPos);

                transform.position = canvasTransform.TransformPoint(localPos);
            }

            if (Input.GetMouseButtonUp(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The hit test casts the main camera's ray against the active avatar's 2D
                // colliders; any hit counts as equipping.
                Collider2D[] avatarColliders = Pet.GetInstance().petObject.activeAvatar.RaycastColliders(ray);
                if (avatarColliders.Length > 0)
                {
                    toCallOnEquip(this);
                }
                // Runs on every release, so each spawned copy serves a single drag.
                Destroy(gameObject);
            }
        }

        public void DestroyMe()
        {
            Destroy(gameObject);
        }

        public override EquipType equipType
        {
            get
            {
                return EquipType.Accessory;
            }
        }

        public Sprite GetSprite(PetType type)
        {
            switch (type)
            {
                case PetType.MOUSE:
                    {
                        return mouseSprite;
                    }
                case PetType.BIRD:
                    {
                        return birdSprite;
                    }
                case PetType.TURTLE:
                    {
                        return turtleSprite;
                    }

                case PetType.KITTEN:
                    {
                        return kittenSprite;
                    }
                case PetType.PUPPY:
                    {
                        return puppySprite;
                    }
                case PetType.DUCK:
                    {
                        return duckSprite;
                    }
                case PetType.FROG:
                    {
                        return frogSprite;
                    }
                // Pet kinds without a listed sprite, such as NONE, get null.
                default:
                    return null;
            }
        }

        public override Sprite GetDisplaySprite()
        {
            return selectionIcon;
        }
    }
}
