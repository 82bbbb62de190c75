namespace GalviBex.PromoPopup {
    /// <summary>
    /// The result of an age check: Unknown until a complete entry is checked against a valid range.
    /// </summary>
    public enum AgeVerificationStatus {
        Unknown,
        Pass,
        Fail
    }
}
