/*
 * Each frame, shows the GameController's UtcNow, converted to a number by GSTime.Convert, in the
 * UILabel on the same object; without a label it does nothing.
 */
using UnityEngine;
using System.Text;

public class UtcNowLabelPrint : MonoBehaviour
{
    UILabel m_Label;
    StringBuilder m_StringBuilder = new StringBuilder();
	// Use this for initialization
	void Awake () {
        m_Label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
        if (m_Label != null)
        {
            m_StringBuilder.Length = 0;
            long ticks = GSTime.Convert(SingletonMonoBehaviour<GameController>.Instance.UtcNow);
            m_StringBuilder.Append(ticks);
            m_Label.text = m_StringBuilder.ToString();
        }
	}
}
