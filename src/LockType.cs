/// <summary>
/// How a locked item is unlocked: bought, or by watching a rewarded video.
/// </summary>
public enum LockType
{
    ePurchaseLock,
    eVideoLock
}
