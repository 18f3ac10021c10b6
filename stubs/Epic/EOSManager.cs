// Stand-in for PlayEveryWare's EOS plug-in manager: sign-in works locally, the Ecom interface
// answers "not owned" and refuses every checkout.
using System;
using System.Collections;
using Epic.OnlineServices;
using Epic.OnlineServices.Auth;
using Epic.OnlineServices.Ecom;

namespace PlayEveryWare.EpicOnlineServices
{
    public interface IEOSCoroutineOwner
    {
        void StartCoroutine(IEnumerator routine);
    }

    public interface IEOSOnAuthLogin
    {
        void OnAuthLogin(LoginCallbackInfo loginCallbackInfo);
    }

    public class EOSManager
    {
        public struct CommandLineArgs
        {
            public string authPassword;
        }

        public static EOSManager Instance { get; } = new EOSManager();

        IEOSCoroutineOwner owner;
        EpicAccountId localUserId;
        readonly EcomInterface ecom = new EcomInterface();

        public void Init(IEOSCoroutineOwner coroutineOwner)
        {
            owner = coroutineOwner;
            localUserId = null;
            ecom.owner = coroutineOwner;
        }

        public CommandLineArgs GetCommandLineArgsFromEpicLauncher()
        {
            var args = new CommandLineArgs();
            foreach (var arg in Environment.GetCommandLineArgs())
            {
                if (arg.StartsWith("-AUTH_PASSWORD="))
                {
                    args.authPassword = arg.Substring("-AUTH_PASSWORD=".Length);
                }
            }
            return args;
        }

        /// <summary>Signs in the one local user; the callback arrives on the next frame.</summary>
        public void StartLoginWithLoginTypeAndToken(LoginCredentialType loginType, string id, string token, Action<LoginCallbackInfo> onLogin)
        {
            // The login type, id and token are ignored here, and the sign-in always succeeds for
            // one local account named after the OS user. The real plug-in sends these credentials
            // to the EOS Auth interface, where a sign-in can fail.
            owner.StartCoroutine(LoginCo(onLogin));
        }

        IEnumerator LoginCo(Action<LoginCallbackInfo> onLogin)
        {
            yield return null;
            localUserId = new EpicAccountId(Environment.UserName);
            var info = new LoginCallbackInfo { ResultCode = Result.Success, LocalUserId = localUserId };
            onLogin(info);
            (owner as IEOSOnAuthLogin)?.OnAuthLogin(info);
        }

        public EpicAccountId GetLocalUserId()
        {
            return localUserId;
        }

        public EcomInterface GetEOSEcomInterface()
        {
            return ecom;
        }
    }
}
