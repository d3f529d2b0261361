/*
 * Writes either a number or ready-made text, such as a "!" marker, into a badge label.
 */
using UnityEngine;

public class PHudCount : PUIBase
{
	public UILabel lbCount;

	public void SetCount(int count)
	{
		lbCount.text = count.ToString();
    }

    public void SetCount(string text)
    {
        lbCount.text = text.ToString();
    }
}
