/*
 * Each time the panel is shown, picks one random index and uses it for both the button colour and
 * the capture sprite, so the two lists are paired by position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spintree2
{
    public class Spintree2Panel : MonoBehaviour
    {
        [SerializeField] private Image _buttonImage;
        [SerializeField] private Image _captureImage;
        [SerializeField] private List<Sprite> _captureSprites;
        [SerializeField] private List<Color> _buttonColors;

        private void OnEnable()
        {
            // Integer Range excludes its top, so index stays below _captureSprites.Count;
            // _buttonColors needs at least as many entries.
            int index = UnityEngine.Random.Range(0, _captureSprites.Count);
            _buttonImage.color = _buttonColors[index];
            _captureImage.sprite = _captureSprites[index];
        }
    }
}
