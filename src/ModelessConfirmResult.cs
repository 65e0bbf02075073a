namespace AIWar
{
    /// <summary>
    /// The answer of a ModelessConfirm(Large) popup (GameForm.ShowConfirmPopup): true for yes.
    /// </summary>
    public delegate void ModelessConfirmResult(bool Confirmed);
}
