/*
 * Drives the arrow counter text: it registers the first instance as shared, caches its Text and
 * its parent's Image and Animator, and shows values pushed from BirdGameController.ArrowCount.
 * Reset zeroes both the text and the controller's count, and that count in turn calls
 * changeTextValue with 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameApp.Bird
{
	public class CounterController : MonoBehaviour 
	{
        public static CounterController instance;
        Text _text;
        Image _image;
        Animator _animator;

		// Use this for initialization
		void Start () 
        {
            if (instance == null)
            {
                instance = this;
            }
            _text = GetComponent<Text>();
            _image = transform.parent.gameObject.GetComponentInChildren<Image>();
            _animator = transform.parent.gameObject.GetComponent<Animator>();
		}

        public void Reset()
        {
            _text.text = "0";
            BirdGameController.instance.ArrowCount = 0;
        }

        public void changeTextValue(int val)
        {
            _text.text = val.ToString();
            _animator.SetTrigger("isBob");
        }
	}
}
