/*
 * Describes tooltip requests and decides when to run them. TipData pairs a tip with the side it
 * shows on. ScheduledTipData wraps either one such request, with a snapshot of the control and
 * item under the mouse taken at construction, or a request to clear the tooltip. AreEqual compares
 * two snapshots, and TryExecute runs the request only once it is at least 100 ms old, showing the
 * text through TipWindow or hiding it.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    /// <summary>
    /// No logic, just a tip and a side to show it on
    /// </summary>
    public class TipData
    {
        public Tip Tip;
        public TipSide Side;

        public TipData(Tip Tip, TipSide Side)
        {
            this.Tip = Tip;
            this.Side = Side;
        }
    }

    public class ScheduledTipData
    {
        public System.Windows.Forms.Control Source;
        /// <summary>
        /// -1 means no index; for a CheckedListbox it comes from the mouse position, for a ComboBox
        /// from its selection.
        /// </summary>
        public int SourceIndex = -1;
        public string SourceValue = "";
        public object SourceItem;
        public ForegroundObject SourcePrototype;

        public TipData TipData;
        public bool UseManualSelected;
        public object ManualSelectedItem;
        public int ManualSelectedIndex = -1;

        public bool IsClearOperation;

        /// <summary>
        /// Set only by the first constructor; the clear constructor leaves it at DateTime.MinValue,
        /// so the 100 ms wait in TryExecute has already passed for a clear request.
        /// </summary>
        public DateTime CreationTime;

        public ScheduledTipData(TipData TipData, bool UseManualSelected, object ManualSelectedItem,
            int ManualSelectedIndex, System.Windows.Forms.Control Source)
        {
            this.TipData = TipData;
            this.UseManualSelected = UseManualSelected;
            this.ManualSelectedItem = ManualSelectedItem;
            this.ManualSelectedIndex = ManualSelectedIndex;
            this.Source = Source;

            this.CreationTime = DateTime.Now;

            if (this.Source != null)
            {
                if (this.Source is CheckedListbox)
                {
                    CheckedListbox List = (CheckedListbox)this.Source;
                    // The cursor position is converted to the list's client coordinates to find
                    // the entry under the mouse; its text is read only when that index points at
                    // an existing child control.
                    this.SourceIndex = List.IndexFromPoint(List.PointToClient(System.Windows.Forms.Cursor.Position));
                    if (this.SourceIndex >= 0 && this.SourceIndex < List.Controls.Count)
                    {
                        this.SourceValue = List.Controls[this.SourceIndex].Text;
                    }
                }
                else if (this.Source is System.Windows.Forms.ComboBox)
                {
                    this.SourceIndex = ((System.Windows.Forms.ComboBox)Source).SelectedIndex;
                    this.SourceItem = ((System.Windows.Forms.ComboBox)this.Source).SelectedItem;
                }
            }

            // A manual selection overrides the index and item taken from the source control, but
            // SourceValue keeps what the list gave.
            if (this.UseManualSelected)
            {
                this.SourceIndex = this.ManualSelectedIndex;
                this.SourceItem = this.ManualSelectedItem;
            }

            // For the lobby ship-type tip, the bonus ship prototype of the planet under the mouse
            // is captured; it stays null when no planet is hovered or its type has no entry.
            if (this.TipData.Tip == Tip.LobbyShipType)
            {
                Planet SourcePlanet = Windows.Lobby.Instance.GetMouseOverPlanet();
                if (SourcePlanet != null && DatabaseContent.FgBonusPrototypes.ContainsKey(SourcePlanet.StartingBonusShipType))
                {
                    this.SourcePrototype = DatabaseContent.FgBonusPrototypes[SourcePlanet.StartingBonusShipType];
                }
            }
        }

        /// <summary>
        /// Only the flag is set; TipData stays null, and TryExecute does not read it when
        /// IsClearOperation is true.
        /// </summary>
        public ScheduledTipData(bool IsClearOperation)
        {
            this.IsClearOperation = IsClearOperation;
        }

        /// <summary>
        /// It is possible that the framework is being a bit too "helpful"
        /// by re-sending MouseEnter every time you move your mouse.
        /// I die a little inside.  So this is the de-flooding solution for tooltips.
        /// It waits a very small amount of time, every time, to make sure the operation
        /// is still occurring--and then, only if canceled, it stops.
        /// </summary>
        public bool TryExecute()
        {
            // Returns false without acting while the request is younger than 100 ms, so the caller
            // can poll again; true means it ran and needs no retry.
            if ((DateTime.Now - CreationTime).TotalMilliseconds < 100)
            {
                return false;
            }
            if (this.IsClearOperation)
            {
                TipWindow.Instance.StopDisplay();
            }
            else
            {
                // When SetText reports failure, the tooltip is hidden.
                if (!TipWindow.Instance.SetText(this))
                {
                    TipWindow.Instance.StopDisplay();
                }
            }
            return true;
        }

        public bool AreEqual(ScheduledTipData OtherData)
        {
            // Compares the snapshot fields, by reference for the control, the TipData instance and
            // the manual item; SourceItem and CreationTime are left out, so requests built at
            // different times over the same target compare equal.
            if (this.IsClearOperation == OtherData.IsClearOperation &&
                this.ManualSelectedIndex == OtherData.ManualSelectedIndex &&
                this.ManualSelectedItem == OtherData.ManualSelectedItem &&
                this.UseManualSelected == OtherData.UseManualSelected &&
                this.Source == OtherData.Source &&
                this.TipData == OtherData.TipData &&
                this.SourceIndex == OtherData.SourceIndex &&
                this.SourcePrototype == OtherData.SourcePrototype &&
                this.SourceValue == OtherData.SourceValue)
            {
                return true;
            }
            return false;
        }
    }
}
