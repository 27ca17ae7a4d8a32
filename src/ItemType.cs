/// <summary>
/// The lists whose items may be locked; Locks.txt names them.
/// </summary>
public enum ItemType
{
    eNull,
    eShop,
    eMakeupBrow,
    eMakeupEyeline,
    eMakeupEyeshadow,
    eMakeupEyelash,
    eMakeupBlusher,
    eMakeupMouth,
    eMakeupPupil,
    eMakeupHair,
    eGraffitiC,
    eGraffiti,
    eGraffitiPattern,
    eGraffitiAerosol,
    eGraffitiColor1,
    eGraffitiColor2,
    eGraffitiColor3,
    eGraffitiColor4,
    eGraffitiColor5,
    eGraffitiColor6,
    eGraffitiColor7,
    eGraffitiColor8,
    eGraffitiColor9,
    eGraffitiColor10,
    eGraffitiColor11,
    eGraffitiColor12,
    eMatchPlayerSound
}
