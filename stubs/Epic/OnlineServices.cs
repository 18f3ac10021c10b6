// Stand-in for the Epic Online Services SDK types that the store code calls.
using System.Collections;
using PlayEveryWare.EpicOnlineServices;

namespace Epic.OnlineServices
{
    public enum Result
    {
        Success,
        InvalidUser,
        Canceled
    }

    public class Utf8String
    {
        readonly string value;

        public Utf8String(string value)
        {
            this.value = value;
        }

        public static implicit operator Utf8String(string value) => new Utf8String(value);
        public static implicit operator string(Utf8String value) => value?.value;
        public override string ToString() => value;
    }

    public class EpicAccountId
    {
        public readonly string name;

        public EpicAccountId(string name)
        {
            this.name = name;
        }

        public override string ToString() => name;
    }
}

namespace Epic.OnlineServices.Auth
{
    public enum LoginCredentialType
    {
        Password,
        ExchangeCode,
        PersistentAuth,
        Developer,
        AccountPortal
    }

    public struct LoginCallbackInfo
    {
        public Result ResultCode;
        public object ClientData;
        public EpicAccountId LocalUserId;
    }
}

namespace Epic.OnlineServices.Ecom
{
    public enum OwnershipStatus
    {
        NotOwned,
        Owned
    }

    public struct ItemOwnership
    {
        public Utf8String Id;
        public OwnershipStatus OwnershipStatus;
    }

    public struct QueryOwnershipOptions
    {
        public EpicAccountId LocalUserId;
        public Utf8String[] CatalogItemIds;
    }

    public struct QueryOwnershipCallbackInfo
    {
        public Result ResultCode;
        public object ClientData;
        public ItemOwnership[] ItemOwnership;
    }

    public struct CheckoutEntry
    {
        public Utf8String OfferId;
    }

    public struct CheckoutOptions
    {
        public EpicAccountId LocalUserId;
        public CheckoutEntry[] Entries;
    }

    public struct CheckoutCallbackInfo
    {
        public Result ResultCode;
        public object ClientData;
    }

    public delegate void OnQueryOwnershipCallback(ref QueryOwnershipCallbackInfo data);
    public delegate void OnCheckoutCallback(ref CheckoutCallbackInfo data);

    /// <summary>No store behind it: every item is reported not owned and every checkout is refused.</summary>
    public class EcomInterface
    {
        internal IEOSCoroutineOwner owner;

        public void QueryOwnership(ref QueryOwnershipOptions options, object clientData, OnQueryOwnershipCallback completionDelegate)
        {
            var ids = options.CatalogItemIds ?? new Utf8String[0];
            var info = new QueryOwnershipCallbackInfo
            {
                ResultCode = options.LocalUserId == null ? Result.InvalidUser : Result.Success,
                ClientData = clientData,
                ItemOwnership = new ItemOwnership[ids.Length]
            };
            for (var i = 0; i < ids.Length; i++)
            {
                info.ItemOwnership[i] = new ItemOwnership { Id = ids[i], OwnershipStatus = OwnershipStatus.NotOwned };
            }
            // The result reaches the delegate one frame later, through the coroutine owner that
            // EOSManager.Init set. In the real SDK, callbacks come from the platform's Tick
            // instead.
            owner.StartCoroutine(Deliver(() => completionDelegate(ref info)));
        }

        public void Checkout(ref CheckoutOptions options, object clientData, OnCheckoutCallback completionDelegate)
        {
            var info = new CheckoutCallbackInfo { ResultCode = options.LocalUserId == null ? Result.InvalidUser : Result.Canceled, ClientData = clientData };
            owner.StartCoroutine(Deliver(() => completionDelegate(ref info)));
        }

        static IEnumerator Deliver(System.Action callback)
        {
            yield return null;
            callback();
        }
    }
}
