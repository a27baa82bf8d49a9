// Stand-in for the NativeShare plug-in: the phone's share sheet is a console line with the text.
using UnityEngine;

public class NativeShare
{
    string text;

    public NativeShare SetText(string text)
    {
        this.text = text;
        return this;
    }

    public void Share()
    {
        Debug.Log("Share: " + text);
    }
}
