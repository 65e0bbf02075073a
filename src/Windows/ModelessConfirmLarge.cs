using System;

namespace AIWar.Windows
{
	/// <summary>
	/// ModelessConfirm for a long text (GameForm.ShowConfirmPopupLarge).
	/// </summary>
	public class ModelessConfirmLarge : ModelessConfirm
	{
		public static new ModelessConfirmLarge Instance = new ModelessConfirmLarge();

		public ModelessConfirmLarge()
			: base(760, 520)
		{
		}
	}
}
