using UnityEngine;
using UnityEngine.UI;

namespace ED_Utils
{
    /// <summary>
    /// Shows a number in the Text on its object, or in the first Text below it.
    /// </summary>
    public class ScoreUI : MonoBehaviour
    {
        private Text mText;

        public void SetNum(int num)
        {
            if (mText == null)
            {
                // Checks its own object first, then the children.
                mText = gameObject.GetComponentInChildren<Text>(true);
            }
            if (mText != null)
            {
                mText.text = num.ToString();
            }
        }
    }
}
