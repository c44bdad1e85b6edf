/*
 * Carries a notification: the component that sent it, a name, and a Hashtable payload that stays
 * null with the two-argument constructor.
 */
using UnityEngine;
using System.Collections;

public class clNotification
{
    public Component pSender;
    public string pName;
    public Hashtable pData;

    public clNotification(Component aSender, string aName)
    {
        pSender = aSender;
        pName = aName;	
    }

    public clNotification(Component aSender, string aName, Hashtable aData)
    {
        pSender = aSender;
        pName = aName;

        pData = aData;
    }
}
