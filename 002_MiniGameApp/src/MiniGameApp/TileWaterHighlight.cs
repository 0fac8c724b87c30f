/*
 * Picks the highlight sprite whose name is the parent tile's sprite name plus "_waterhighlight".
 * It then moves this object back and forth from its starting local position to its parent's origin
 * in an endless loop.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace MiniGameApp
{
    public class TileWaterHighlight : MonoBehaviour
    {
        public List<Sprite> hightlightSpriteList = new List<Sprite>();

        public List<string> spriteNames = new List<string>();
        public string previousTileName = null;

        private SpriteRenderer ParentSprite;

        // Use this for initialization
        void Start()
        {
            ParentSprite = transform.parent.GetComponent<SpriteRenderer>();
            previousTileName = ParentSprite.sprite.name;

            // spriteNames mirrors hightlightSpriteList index by index, so IndexOf can map a name
            // back to its sprite.
            foreach (Sprite sprite in hightlightSpriteList)
            {
                spriteNames.Add(sprite.name);

            }

            SwitchSprite(previousTileName);

            // The object moves to local zero over one second and back, repeating; with a zero
            // starting offset it would not visibly move.
            LeanTween.moveLocal(gameObject, Vector3.zero, 1).setLoopPingPong();


        }

        void SwitchSprite(string tileSpriteName)
        {
            // Example: a parent sprite "rock" selects the entry named "rock_waterhighlight"; with
            // no match, this renderer keeps its current sprite.
            if (spriteNames.Contains(tileSpriteName + "_waterhighlight"))
            {
                int spriteIndex = spriteNames.IndexOf(tileSpriteName + "_waterhighlight");
                GetComponent<SpriteRenderer>().sprite = hightlightSpriteList[spriteIndex];
            }

        }
    }
}
