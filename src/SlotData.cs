/*
 * Serializable slot record; the constructor sets attachments, leaving the name empty and the skins
 * null.
 */
using System;


[Serializable]
public struct SlotData
{
    public string SlotName;
    public string[] Attachment;
    public string[] DefaultSkin;

    public SlotData(string[] _attachMent)
    {
        SlotName = string.Empty;
        Attachment = _attachMent;
        DefaultSkin = null;
    }
}
