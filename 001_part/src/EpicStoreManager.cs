using System.Collections;
using System.Collections.Generic;
using Epic.OnlineServices.Ecom;
using UnityEngine;
using PlayEveryWare.EpicOnlineServices;
using UnityEngine.Networking;
using System;

/// <summary>
/// Signs in through EOS with the launcher's exchange code, then checks ownership of one DLC. hasDLC
/// only ever changes from false to true.
/// </summary>
public class EpicStoreManager : ResourceSingleton<EpicStoreManager>, IEOSCoroutineOwner, IEOSOnAuthLogin {
    public string clientId;
    public string clientSecret;
    public string dlcOfferId;
    public string dlcAudienceId;
    public string devDeploymentId;
    public string stagingDeploymentId;

    public bool hasDLC { get; private set; }

    private string accountId;
    private string exchangeCode;

    private bool hasReturnedLogIn;
    private bool hasReturnedDLCCheck;

    static string baseAuthURL = "https://api.epicgames.dev/epic/oauth/v2/token";
    static string baseEcomURL = "https://api.epicgames.dev/epic/ecom/v1/platforms/EPIC/identities";

    /// <summary>
    /// Login must finish before the ownership query, which needs the local user id. There is no
    /// timeout, so the coroutine ends only when both callbacks have arrived.
    /// </summary>
    public IEnumerator InitCo() {
        foreach (var cliArg in Environment.GetCommandLineArgs()) {
            if (cliArg.StartsWith("-AUTH_PASSWORD=")) {
                exchangeCode = cliArg.Substring("-AUTH_PASSWORD=".Length);
            }
        }

        // Logs only whether the code is present, never its value.
        Debug.LogFormat("--- exchangeCode: {0}", string.IsNullOrEmpty(exchangeCode) ? "<none>" : "<set>");

        EOSManager.Instance.Init(this);
        
        {
            Debug.LogFormat("---- EOSManager.Instance.GetCommandLineArgsFromEpicLauncher().authPassword: {0}", string.IsNullOrEmpty(EOSManager.Instance.GetCommandLineArgsFromEpicLauncher().authPassword) ? "<none>" : "<set>");
            // The login result is not checked. The query below still runs after a failed login.
            EOSManager.Instance.StartLoginWithLoginTypeAndToken(Epic.OnlineServices.Auth.LoginCredentialType.ExchangeCode, null, EOSManager.Instance.GetCommandLineArgsFromEpicLauncher().authPassword, OnLoginCallback);
        }

        // Block until we get a login response.
        while (!hasReturnedLogIn) {
            yield return null;
        }

        {
            // Ownership is queried and matched by dlcAudienceId. dlcOfferId is used only for
            // checkout.
            var queryOwnershipOptions = new QueryOwnershipOptions() {
                LocalUserId = EOSManager.Instance.GetLocalUserId(),
                CatalogItemIds = new Epic.OnlineServices.Utf8String[] { dlcAudienceId },
            };
            EOSManager.Instance.GetEOSEcomInterface().QueryOwnership(ref queryOwnershipOptions, null, OnQueryOwnershipCompletion);
        }

        // Block until we get a dlc response.
        while (!hasReturnedDLCCheck) {
            yield return null;
        }
    }

    /// <summary>
    /// Sets the done flag on any result, so InitCo also finishes after an error.
    /// </summary>
    private void OnQueryOwnershipCompletion(ref QueryOwnershipCallbackInfo data) {
        if (data.ResultCode == Epic.OnlineServices.Result.Success) {
            foreach (var ownership in data.ItemOwnership) {
                if (ownership.Id == dlcAudienceId && ownership.OwnershipStatus == OwnershipStatus.Owned) {
                    hasDLC = true;
                }

                Debug.Log("-- itemOwnership: " + ownership.Id + "=" + ownership.OwnershipStatus.ToString());
            }

        } else {
            Debug.LogFormat("error: {0}", data.ResultCode);
        }

        hasReturnedDLCCheck = true;
    }

    private void OnLoginCallback(Epic.OnlineServices.Auth.LoginCallbackInfo logincallbackinfo) {
        Debug.LogFormat("logincallbackinfo.ResultCode: {0}", logincallbackinfo.ResultCode);
        hasReturnedLogIn = true;
    }

    public class ServerResponse {
        public bool isSuccess;
        public string message;
    }

    /// <summary>
    /// Needs a completed login for the local user id. The result arrives later in
    /// CompletionDelegate.
    /// </summary>
    public void OpenDLCCheckout() {
        var checkoutEntry = new CheckoutEntry() { OfferId = dlcOfferId };
        var checkoutOptions = new CheckoutOptions() { LocalUserId = EOSManager.Instance.GetLocalUserId(), Entries = new CheckoutEntry[] { checkoutEntry } };

        EOSManager.Instance.GetEOSEcomInterface().Checkout(ref checkoutOptions, null, CompletionDelegate);
    }

    /// <summary>
    /// A successful checkout sets hasDLC directly, without querying ownership again.
    /// </summary>
    void CompletionDelegate(ref CheckoutCallbackInfo data) {
        Debug.LogFormat("CompletionDelegate - data.ResultCode: {0}", data.ResultCode);
        if (data.ResultCode == Epic.OnlineServices.Result.Success ) {
            hasDLC = true;
        }
    }
    
    #region EOS Methods

    /// <summary>
    /// Meets IEOSCoroutineOwner by forwarding to MonoBehaviour.StartCoroutine. The returned handle
    /// is dropped.
    /// </summary>
    public void StartCoroutine(IEnumerator routine) {
        base.StartCoroutine(routine);
    }

    #endregion

    public void OnAuthLogin(Epic.OnlineServices.Auth.LoginCallbackInfo loginCallbackInfo) {
        Debug.LogFormat("loginCallbackInfo.ResultCode: {0}", loginCallbackInfo.ResultCode);
        Debug.LogFormat("loginCallbackInfo.ClientData: {0}", loginCallbackInfo.ClientData);
    }
}
