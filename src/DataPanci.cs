/*
 * Pads charaterMsgs to one entry per Chararter value, so Round can index messages by character
 * number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataPanci : MonoBehaviour
{
    public CharaterMsg[] charaterMsgs;

    private void OnValidate()
    {
        string[] charaterName = Enum.GetNames(typeof(Chararter));
        int length = charaterName.Length;
        // Existing entries keep their slots, and each added slot i gets enum name and value i; 3
        // entries against 15 names gains 12. An array that is already long enough is left alone.
        if (charaterMsgs.Length < length) {
            List<CharaterMsg> newList = new List<CharaterMsg>();
            for (int i = 0; i < length; i++) {
                CharaterMsg msg;
                if (i < charaterMsgs.Length) {
                    msg = charaterMsgs[i];
                }
                else {
                    msg = new CharaterMsg();
                    msg.name = charaterName[i];
                    msg.chararter = (Chararter)i;
                }
                newList.Add(msg);
            }
            charaterMsgs = newList.ToArray();
        }
    }
}
[Serializable]
public class CharaterMsg
{
    [HideInInspector]
    public string name;
    public Chararter chararter;
    public Sprite headIcon;
    public Sprite panciImg;
}
