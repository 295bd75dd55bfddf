/*
 * Debug panel whose buttons change the current account through direct server calls or local
 * resets. Start builds a SynapseServer client with the stored credentials. Each currency button
 * sends an absolute new balance through the DoAPI coroutine, and a valid reply forces a data
 * refresh. The reset buttons clear saved preferences and go to the reset screen, where
 * ResetController restarts the managers.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System;
using System.Collections.Generic;

using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;

public class DebugController : MonoBehaviour
{
    public AudioClip SuccessSound;
    public AudioClip FailSound;

    public tk2dTextMesh UserIDSlot;
    public tk2dTextMesh PasswordSlot;
    public tk2dTextMesh VersionSlot;

    SynapseServer _server;

    void Start()
    {
        // Built once, with the credentials current at Start.
        _server = new SynapseServer(Managers.App.SynapseServerUrl);
        _server.SetCredentials(Managers.Authentication.UserID, Managers.Authentication.Password);
        UserIDSlot.text = Managers.Authentication.UserID;
        VersionSlot.text = Managers.Initialization.Version;
    }

    public void ForceReloadTapped()
    {
        // Removes only the stored "lastversion" key, while ResetAccountTapped wipes all
        // preferences.
        PlayerPrefs.DeleteKey("lastversion");
                
        Managers.Audio.PlaySound(SuccessSound);
        Managers.ScreenMgr.NavigateTo(TScreen.ResetScreen, false, string.Empty);
    }
    
    public void ResetAccountTapped()
    {
        PlayerPrefs.DeleteAll();

        Managers.Audio.PlaySound(SuccessSound);
        Managers.ScreenMgr.NavigateTo(TScreen.ResetScreen, false, string.Empty);
    }
    
    public void AddWarBondsTapped()
    {
        Hashtable param = new Hashtable();
        // Sends the target balance, not an increment: with 250 war bonds the request carries 350.
        param.Add("tokens", Managers.Player.WarBonds + 100);

        StartCoroutine(DoAPI("setCurrency", param));
    }
    
    public void AddGoldTapped()
    {
        Hashtable param = new Hashtable();
        // Same pattern: with 500 gold the request asks for 1500.
        param.Add("money", Managers.Player.Gold + 1000);

        StartCoroutine(DoAPI("setCurrency", param));
    }
    
    public void AddSalvagePointsTapped()
    {
        Hashtable param = new Hashtable();
        param.Add("salvage", Managers.Player.SalvagePoints + 100);

        StartCoroutine(DoAPI("setCurrency", param));
    }

    public void ResetDailyBonusTapped()
    {
        // This call takes no arguments, so null is passed.
        StartCoroutine(DoAPI("resetDailyBonus", null));
    }

    IEnumerator DoAPI(string message, Hashtable args)
    {
        WWW response    = _server.CallAPI(message, args);
        // Yielding the WWW suspends the coroutine until the request finishes.
        yield return response;

        if (!IsResponseValid(response))
        {
            Managers.Audio.PlaySound(FailSound);
            yield break;
        }

        Managers.Audio.PlaySound(SuccessSound);
        // Runs only after a valid reply, so the displayed data is reloaded only after a call that
        // succeeded.
        Managers.Initialization.ForceRefresh();
    }

    bool IsResponseValid(WWW www)
    {
        // Transport errors are checked first; a reply with an empty body also counts as bad even
        // with no error.
        if (www.error != null)
        {
            Messenger<string>.Broadcast("CONNECTION_WWW_ERROR", www.error);
            return false;
        }

        if (string.IsNullOrEmpty(www.text))
        {
            Messenger<string>.Broadcast("CONNECTION_BAD_RESPONSE", www.text);
            return false;
        }

        return true;
    }
}
