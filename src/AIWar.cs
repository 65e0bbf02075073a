/*
 * Combines the far-zoom icons of nearby objects that share an icon into one group icon, then draws
 * those groups with their counts, hover state and health bars. ResetIconGroupDataForNextCycle
 * discards every group when the planet, zoom, viewport centre, grouping distance or visibility
 * changes, or when the leader-died flag is set. UpdateIconGroups then puts each eligible object
 * into a group, keeping last cycle's group while the object stays close to that group's leader.
 * GetSelectionCountsByAllegiance prunes dead groups and computes each group's centre, majority
 * border colour, lowest-health member and selection totals; RenderIconGroups and
 * RenderIconGroupHealthBars draw from those results. The shared static state is a flat group list,
 * a per-icon index of the same groups and a pool that recycles IconGroup instances, so the calls
 * only give coherent results in that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace AIWar
{
    public static class FarZoomIconCombination
    {
        /// <summary>
        /// Every live group, in creation order; the counting and render loops walk this list.
        /// </summary>
        private static List<IconGroup> CurrentWorkingIconGroups = new List<IconGroup>();
        /// <summary>
        /// The same groups indexed by the leader's icon, so a unit only tests groups with its own
        /// icon; a group lives in both structures, and removing one means updating both and
        /// releasing it to the pool.
        /// </summary>
        private static Dictionary<FarZoomIcon, List<IconGroup>> WorkingIconGroupLists = new Dictionary<FarZoomIcon, List<IconGroup>>();
        /// <summary>
        /// Recycles IconGroup instances so regrouping does not allocate new groups and lists every
        /// cycle.
        /// </summary>
        private static IconGroupAllocationPool iconGroupPool = new IconGroupAllocationPool();

        /// <summary>
        /// The last-seen planet, zoom, grouping distance, viewport centre and visibility;
        /// ResetIconGroupDataForNextCycle compares them against current values to decide whether
        /// every group must be rebuilt.
        /// </summary>
        private static int idOfPlanetLastRendered = -1;
        private static FInt zoomLevelAtLastCycle = Mat.Zero;
        private static int lastIconGroupingDistance = 0;
        private static int lastViewPortCenterX = 0;
        private static int lastViewPortCenterY = 0;
        private static FoWVisibilityType lastVisibility = FoWVisibilityType.WormholesOnly;
        /// <summary>
        /// True after groups were discarded, so UpdateIconGroups drops each object's old group
        /// reference instead of trusting it; UpdateIconGroups sets it back to false.
        /// </summary>
        private static bool ignoreWorkingIconGroupsForThisCycle = true;
        /// <summary>
        /// When true, forces a full discard on the next reset, which then clears it.
        /// </summary>
        private static bool iconGroupLeaderHasDiedRecently = false;

        // mechanism to force inclusion of all on planet, regardless of would otherwise have been excluded.
        // originally meant to prevent constantly regroup as some go off screen
        private static bool IncludeAllOnPlanetInGroupComputation = false;
        /// <summary>
        /// The include-all flag turns on at most once per window longer than this many game
        /// seconds; with the last inclusion at second 10, it next turns on at second 14.
        /// </summary>
        private const int SECONDS_THRESHOLD_FOR_INCLUSION_OF_ALL_ON_PLANET = 3;
        private static int gameSecondOfLastInclusionOfAllOnPlanet = 0;

        // debug only
        private static bool UseIconCombinationDebugMode = false;
        /// <summary>
        /// Debug counters and timings, shown in the debug text only when
        /// UseIconCombinationDebugMode is true.
        /// </summary>
        private static int SkippedIcons = 0;
        private static int IconsForWhichNoGroupRecalculationWasNecessary = 0;
        private static Stopwatch IconCombinationStopwatch = null;
        private static long IconCombinationLastTimeConsumed = 0;
        private static long IconCombinationTotalTimeConsumed = 0;
        private static long IconCombinationRecentTotalTimeConsumed = 0;
        private static int IconCombinationIterationsSinceRecentTotalLastCleared = 0;
        /// <summary>
        /// Size of the window for the recent-total timing; see the counter logic at the end of
        /// RenderIconGroupHealthBars.
        /// </summary>
        private static int IconCombinationIterationsBetweenRecentTotalClears = 20;
        private static int IconCombinationTotalRefreshes = 0;

        /// <summary>
        /// For each icon, builds one comma-joined string of object types; types are deduplicated
        /// within a single group but not across groups, so two groups that each hold one type A
        /// give "A,A".
        /// </summary>
        private static List<string> DebugOnly_WorkingIconGroupListTypes
        {
            get
            {                
                List<string> theGroupsWithTypesCount = new List<string>();
                foreach (List<IconGroup> eachGroupCollectionInList in WorkingIconGroupLists.Values)
                {
                    string groupContentAsTypes = "";
                    foreach (IconGroup eachGroup in eachGroupCollectionInList)
                    {
                        List<ForegroundObjectType> distinctTypesForThisGroup = new List<ForegroundObjectType>();
                        foreach (ForegroundObject fgObject in eachGroup.FGObjectCollection)
                        {
                            if (!distinctTypesForThisGroup.Contains(fgObject.Type))
                            {
                                distinctTypesForThisGroup.Add(fgObject.Type);
                            }
                        }
                        foreach (ForegroundObjectType distinctTypeForGroup in distinctTypesForThisGroup)
                        {
                            // The first type goes in with no leading comma, and every later type
                            // is prefixed with one.
                            if (groupContentAsTypes == "")
                            {
                                groupContentAsTypes += distinctTypeForGroup.ToString();
                            }
                            else
                            {
                                groupContentAsTypes += "," + distinctTypeForGroup.ToString();
                            }
                        }
                    }
                    theGroupsWithTypesCount.Add(groupContentAsTypes);
                }
                return theGroupsWithTypesCount;
            }
        }
        // end debug only

        public static void ResetIconGroupDataForNextCycle(int currentPlanetNumber)
        {
            // The text reports the previous cycle's counters before they are zeroed below.
            if (UseIconCombinationDebugMode)
            {
                GameForm.Instance.DebugText = Environment.NewLine + Environment.NewLine + Environment.NewLine +
                    "IconGrouping_SkippedIcons: " + SkippedIcons.ToString() + Environment.NewLine +
                    "IconGrouping_IconsForWhichNoGroupRecalculationWasNecessary: " + IconsForWhichNoGroupRecalculationWasNecessary.ToString() + Environment.NewLine +
                    "IconGrouping_ZoomLevelAtLastCycle: " + zoomLevelAtLastCycle.ToDouble().ToString() + Environment.NewLine +
                    "IconGrouping_Direct3DWrapper_Zoom: " + Direct3DWrapper.Zoom.ToDouble().ToString() + Environment.NewLine +
                    "IconGrouping_IconCombinationTotalRefreshes: " + IconCombinationTotalRefreshes.ToString() + Environment.NewLine +
                    "IconGroups: " + CurrentWorkingIconGroups.Count + Environment.NewLine +
                    "IconGrouping_Last/RecentTotal Time: " + IconCombinationLastTimeConsumed + "/" + IconCombinationRecentTotalTimeConsumed + Environment.NewLine +
                    "IconGrouping_Total Time: " + IconCombinationTotalTimeConsumed;
                if (IconCombinationStopwatch == null)
                {
                    IconCombinationStopwatch = new Stopwatch();
                }
                // Timing starts here and is read and stopped at the end of
                // RenderIconGroupHealthBars.
                IconCombinationStopwatch.Reset();
                IconCombinationStopwatch.Start();
                SkippedIcons = 0;
                IconsForWhichNoGroupRecalculationWasNecessary = 0;
            }
            // Any change in view or settings invalidates the leader-distance grouping, so all
            // groups are rebuilt from scratch this cycle.
            if (idOfPlanetLastRendered != currentPlanetNumber || zoomLevelAtLastCycle != Direct3DWrapper.Zoom ||
                lastViewPortCenterX != Direct3DWrapper.ViewportCenterX || lastViewPortCenterY != Direct3DWrapper.ViewportCenterY ||
                lastIconGroupingDistance != GameForm.Instance.GameSettings.IconGroupingDistance || lastVisibility !=  GameForm.Instance.currentVis ||
                iconGroupLeaderHasDiedRecently)
            {
                foreach (List<IconGroup> iconGroupsByIconType in WorkingIconGroupLists.Values)
                {
                    // Per-icon lists are emptied but their keys stay, so each list object is
                    // reused when the icon shows up again.
                    iconGroupsByIconType.Clear();
                }
                foreach (IconGroup workingGroup in CurrentWorkingIconGroups)
                {
                    // Groups that still have members are released with disassociation, which nulls
                    // each member's reference to the group; empty groups skip that loop.
                    iconGroupPool.Release(workingGroup, workingGroup.FGObjectCollection.Count != 0);
                }
                CurrentWorkingIconGroups.Clear();
                ignoreWorkingIconGroupsForThisCycle = true;
                // The planet id is stored only here, while the other trackers are stored below on
                // every call; a planet change always lands in this branch, so the stored id stays
                // current.
                idOfPlanetLastRendered = currentPlanetNumber;
                IconCombinationTotalRefreshes++;
            }
            // Stores the current values so the next call can detect changes.
            zoomLevelAtLastCycle = Direct3DWrapper.Zoom;
            lastIconGroupingDistance = GameForm.Instance.GameSettings.IconGroupingDistance;
            lastViewPortCenterX = Direct3DWrapper.ViewportCenterX;
            lastViewPortCenterY = Direct3DWrapper.ViewportCenterY;
            lastVisibility = GameForm.Instance.currentVis;
            iconGroupLeaderHasDiedRecently = false;

            // Cleared every cycle and set again only when the time window has passed, so "include
            // all" lasts a single cycle.
            IncludeAllOnPlanetInGroupComputation = false;
            if (gameSecondOfLastInclusionOfAllOnPlanet + SECONDS_THRESHOLD_FOR_INCLUSION_OF_ALL_ON_PLANET < GameForm.Instance.GameSecond)
            {
                gameSecondOfLastInclusionOfAllOnPlanet = GameForm.Instance.GameSecond;
                IncludeAllOnPlanetInGroupComputation = true;
            }
        }

        /// <summary>
        /// One counter shared by every group, reset before each group is tallied.
        /// </summary>
        private static BorderColorCounter BorderColorCounter = new BorderColorCounter();

        /// <summary>
        /// Walks every object row and assigns each eligible object to a group. An object keeps last
        /// cycle's group while its Manhattan screen distance to the leader stays under the leave
        /// threshold. Otherwise it joins the first same-icon group whose leader is closer than
        /// IconGroupingDistance, or it starts a new group that it leads.
        /// </summary>
        public static void UpdateIconGroups(List<ForegroundObject>[] fgObjects)
        {
            List<IconGroup> ListForIconThisUnit = null;
            // Outside Normal visibility the groups are left exactly as they were.
            if (GameForm.Instance.currentVis != FoWVisibilityType.Normal)
            {
                return;
            }
            for (int x = 0; x < fgObjects.Length; x++)
            {
                List<ForegroundObject> fgRow = fgObjects[x];
                for (int i = 0; i < fgRow.Count; i++)
                {
                    ForegroundObject thisFGObject = fgRow[i];
                    // Removed or dead objects are never grouped; unrendered ones are grouped only
                    // in the cycle when the include-all flag is set.
                    if (thisFGObject.ToBeRemoved || thisFGObject.Health == 0 || (!thisFGObject.DidRender && !IncludeAllOnPlanetInGroupComputation))
                    {
                        // in case it was removed from targetOf array in new cycle
                        continue;
                    }
                    // Only player units get a chance to set an icon here, and any object that
                    // still has no icon stays out of every group.
                    if (thisFGObject.CurrentFarZoomIcon == null)
                    {
                        if (thisFGObject.IsPlayerUnit)
                        {
                            thisFGObject.SetFarZoomIcon();
                        }
                        if (thisFGObject.CurrentFarZoomIcon == null)
                        {
                            continue;
                        }
                    }
                    if (ignoreWorkingIconGroupsForThisCycle) // can shortcircuit most recalcs if no icongroup was cleared last cycle
                    {
                        // After a discard the old reference may point at a released or reused
                        // group, so it is dropped.
                        thisFGObject.WorkingIconGroup = null;
                    }
                    else if (thisFGObject.WorkingIconGroup != null) // more precise group check now if still in range of group
                    {
                        // Manhattan distance on screen; with the leader at (100,100) and the
                        // object at (110,95) it is 10+5=15.
                        int screenDistanceFromEachOther = Math.Abs(thisFGObject.WorkingIconGroup.FirstFGObject.WorkingScreenCenter.X - thisFGObject.WorkingScreenCenter.X) +
                            Math.Abs(thisFGObject.WorkingIconGroup.FirstFGObject.WorkingScreenCenter.Y - thisFGObject.WorkingScreenCenter.Y);
                        if (screenDistanceFromEachOther < GameForm.Instance.GameSettings.IconGroupingLeaveGroupThreshold)
                        {
                            bool PastWorkDoSkip = false;
                            if (!PastWorkDoSkip)
                            {
                                if (UseIconCombinationDebugMode)
                                {
                                    IconsForWhichNoGroupRecalculationWasNecessary++;
                                }
                                // The object is already in this group's collection, so only the
                                // represented count goes up.
                                thisFGObject.WorkingIconGroup.NumberOfShipsRepresented++;
                                continue;
                            }
                        }
                        else // remove from current icon so we can re-group
                        {
                            // The object leaves its group; the search below may put it back in the
                            // same group if IconGroupingDistance is larger than the leave
                            // threshold.
                            thisFGObject.WorkingIconGroup.FGObjectCollection.Remove(thisFGObject);
                            thisFGObject.WorkingIconGroup = null;
                        }
                    }
                    IconGroup ExistingIconGroup = null;
                    // Non-player objects always search, and short-circuiting means their UnitData
                    // is never read; player units flagged CannotBePlacedInIconGroup skip the
                    // search and always get their own group.
                    if (!thisFGObject.IsPlayerUnit || !thisFGObject.UnitData.CannotBePlacedInIconGroup)
                    {
                        if (WorkingIconGroupLists.ContainsKey(thisFGObject.CurrentFarZoomIcon))
                        {
                            ListForIconThisUnit = WorkingIconGroupLists[thisFGObject.CurrentFarZoomIcon];
                            // The first group within range wins, in insertion order, even if a
                            // later group's leader is closer.
                            for (int n = 0; n < ListForIconThisUnit.Count; n++)
                            {
                                IconGroup ThisWorkingIconGroup = ListForIconThisUnit[n];
                                int screenDistanceFromEachOther = Math.Abs(ThisWorkingIconGroup.FirstFGObject.WorkingScreenCenter.X - thisFGObject.WorkingScreenCenter.X) +
                                    Math.Abs(ThisWorkingIconGroup.FirstFGObject.WorkingScreenCenter.Y - thisFGObject.WorkingScreenCenter.Y);
                                if (screenDistanceFromEachOther < GameForm.Instance.GameSettings.IconGroupingDistance)
                                {
                                    ExistingIconGroup = ThisWorkingIconGroup;
                                    break;
                                }
                            }
                        }
                    }
                    if (ExistingIconGroup == null)
                    {
                        // A new group led by this object; it is registered in both the flat list
                        // and the per-icon list, and the leader also becomes its first member
                        // below.
                        ExistingIconGroup = iconGroupPool.GetNextFreeItem();
                        ExistingIconGroup.FirstFGObject = thisFGObject;
                        CurrentWorkingIconGroups.Add(ExistingIconGroup);
                        if (!WorkingIconGroupLists.ContainsKey(thisFGObject.CurrentFarZoomIcon))
                        {
                            // Created lazily the first time an icon is seen, then kept across
                            // discards.
                            WorkingIconGroupLists[thisFGObject.CurrentFarZoomIcon] = new List<IconGroup>();
                        }
                        WorkingIconGroupLists[thisFGObject.CurrentFarZoomIcon].Add(ExistingIconGroup);
                    }
                    else
                    {
                        if (UseIconCombinationDebugMode)
                        {
                            SkippedIcons++;
                        }
                    }
                    ExistingIconGroup.FGObjectCollection.Add(thisFGObject);
                    thisFGObject.WorkingIconGroup = ExistingIconGroup;
                    // Counts every object assigned this cycle; GetSelectionCountsByAllegiance
                    // zeroes it, and a group left at zero by the next update is pruned.
                    ExistingIconGroup.NumberOfShipsRepresented++;
                }
            }
            // From now on, groups are carried into the next update unless a reset discards them.
            ignoreWorkingIconGroupsForThisCycle = false; // does not need to be set true in this class already done in other
        }

        /// <summary>
        /// Removes groups that are empty, unused or led by a dead or removed object. For each
        /// remaining group it averages the members' positions, picks the majority border colour and
        /// finds the lowest-health member. When selectionRectangleCheck is true it adds the group's
        /// rendered count to the selection totals on GameForm, and it updates the cursor hover
        /// state.
        /// </summary>
        public static void GetSelectionCountsByAllegiance(bool selectionRectangleCheck)
        {
            if (GameForm.Instance.currentVis != FoWVisibilityType.Normal)
            {
                return;
            }
            for (int i = 0; i < FarZoomIconCombination.CurrentWorkingIconGroups.Count; i++)
            {
                IconGroup iconGroup = FarZoomIconCombination.CurrentWorkingIconGroups[i];
                if (iconGroup.NumberOfShipsRepresented == 0
                    || iconGroup.FirstFGObject.ToBeRemoved || iconGroup.FirstFGObject.Health == 0 ||
                    iconGroup.FGObjectCollection.Count == 0)
                {
                    // RemoveAt is followed by i-- so the group that shifts into this index is not
                    // skipped.
                    FarZoomIconCombination.CurrentWorkingIconGroups.RemoveAt(i);
                    i--;
                    // This runs before Release, because Release nulls FirstFGObject, which the
                    // icon key is read from.
                    FarZoomIconCombination.WorkingIconGroupLists[iconGroup.FirstFGObject.CurrentFarZoomIcon].Remove(iconGroup);
                    // A group that still has members, for example one whose leader died, has those
                    // members' references nulled here.
                    FarZoomIconCombination.iconGroupPool.Release(iconGroup, iconGroup.FGObjectCollection.Count != 0);
                    continue;
                }
                // Zeroed so the next UpdateIconGroups can recount; a group that gets no members by
                // then is pruned on the next call.
                iconGroup.NumberOfShipsRepresented = 0;
                int allX = 0;
                int allY = 0;
                int allLocationX = 0;
                int allLocationY = 0;
                iconGroup.NumberOfShipsRendered = 0;
                iconGroup.FGObjectWithLowestHealthPercent = null;
                FarZoomIconCombination.BorderColorCounter.ResetCount();
                iconGroup.MajorityBorderColor = Configuration.ColorTransparent;
                iconGroup.IsDetectable = false;

                // The leader's team decides, for every member, whether full cloaking hides it.
                bool IsSameTeamAsLocalPlayer = Player.AreSameTeam(iconGroup.FirstFGObject.PlayerNumber, GameForm.Instance.LocalPlayerNumber);
                for (int j = 0; j < iconGroup.FGObjectCollection.Count; j++)
                {
                    ForegroundObject fgObject = iconGroup.FGObjectCollection[j];
                    // Unrendered members and fully cloaked non-team members add nothing to the
                    // centre, colour, rendered count or health choice.
                    if (!fgObject.DidRender)
                    {
                        continue;
                    }
                    if (!IsSameTeamAsLocalPlayer && fgObject.CloakingLevel == CloakingLevel.Full)
                    {
                        continue;
                    }
                    iconGroup.IsDetectable = true;
                    iconGroup.NumberOfShipsRendered++;
                    allX += fgObject.WorkingScreenCenter.X;
                    allY += fgObject.WorkingScreenCenter.Y;
                    allLocationX += fgObject.LocationCenter.X;
                    allLocationY += fgObject.LocationCenter.Y;
                    // Each visible member votes for its border colour; the most common one tints
                    // the group icon.
                    FarZoomIconCombination.BorderColorCounter.IncrementCountForColor(fgObject.CalculateBorderColor());

                    if (fgObject.IsPlayerUnit && fgObject.Health != 0)
                    {
                        // The lowest health percent is taken from living player units only; with a
                        // tie, the member found first is kept.
                        if (iconGroup.FGObjectWithLowestHealthPercent == null || fgObject.HealthPercentAsInteger < iconGroup.FGObjectWithLowestHealthPercent.HealthPercentAsInteger)
                        {
                            iconGroup.FGObjectWithLowestHealthPercent = fgObject;
                        }
                    }
                }
                // With no visible members every count is zero, so the colour falls back to the
                // ColorBorder default.
                iconGroup.MajorityBorderColor = FarZoomIconCombination.BorderColorCounter.GetColorWithHighestCount();
                // Integer averages, so x values 100 and 103 give 203/2=101; when nothing rendered,
                // both centres keep whatever values they already held.
                if (iconGroup.NumberOfShipsRendered > 0)
                {
                    iconGroup.WorkingScreenCoordinatesCenter = new Point(allX / iconGroup.NumberOfShipsRendered, allY / iconGroup.NumberOfShipsRendered);
                    iconGroup.WorkingGameCoordinatesCenter = new Point(allLocationX / iconGroup.NumberOfShipsRendered, allLocationY / iconGroup.NumberOfShipsRendered);
                }
                // The test uses the group's game-space centre and the leader's LoneUnitRadius;
                // totals are added to GameForm's counters and are never reset here.
                if (selectionRectangleCheck && Mat.RectIntersectsCircle(GameForm.Instance.SelectionRectangle, iconGroup.WorkingGameCoordinatesCenter, iconGroup.FirstFGObject.UnitData.LoneUnitRadius))
                {
                    // Minor factions are sorted by stance only; stances not listed in the switch
                    // add nothing.
                    if (iconGroup.FirstFGObject.ActionStatus == ActionStatus.MinorFaction)
                    {
                        switch (iconGroup.FirstFGObject.UnitData.MinorFactionStance)
                        {
                            case MinorFactionStance.EnemyToAll:
                            case MinorFactionStance.AIAlly:
                                GameForm.Instance.SelectionRectangleAllEnemy += iconGroup.NumberOfShipsRendered;
                                if (iconGroup.FirstFGObject.IsPlayerUnit && iconGroup.FirstFGObject.UnitData.AttackPower > 0)
                                {
                                    GameForm.Instance.SelectionRectangleMilitaryEnemy += iconGroup.NumberOfShipsRendered;
                                }
                                break;
                            case MinorFactionStance.PlayerAlly:
                            case MinorFactionStance.AllyToAll:
                                GameForm.Instance.SelectionRectangleAllAllied += iconGroup.NumberOfShipsRendered;
                                if (iconGroup.FirstFGObject.IsPlayerUnit && iconGroup.FirstFGObject.UnitData.AttackPower > 0)
                                {
                                    GameForm.Instance.SelectionRectangleMilitaryAllied += iconGroup.NumberOfShipsRendered;
                                }
                                break;
                        }
                    }
                    else if (iconGroup.FirstFGObject.PlayerNumber == GameForm.Instance.LocalPlayerNumber)
                    {
                        // The branch order matters: minor faction first, then the local player,
                        // then teammates, then enemies. Enemy groups whose leader is fully cloaked
                        // reach no branch and are not counted.
                        GameForm.Instance.SelectionRectangleAllMy += iconGroup.NumberOfShipsRendered;
                        if (iconGroup.FirstFGObject.IsPlayerUnit && iconGroup.FirstFGObject.UnitData.AttackPower > 0)
                        {
                            // The military counters add only groups whose leader is a player unit
                            // with attack power above zero; the same rule holds in every branch.
                            GameForm.Instance.SelectionRectangleMilitaryMy += iconGroup.NumberOfShipsRendered;
                        }
                    }
                    else if (Player.AreSameTeam(iconGroup.FirstFGObject.PlayerNumber, GameForm.Instance.LocalPlayerNumber))
                    {
                        GameForm.Instance.SelectionRectangleAllAllied += iconGroup.NumberOfShipsRendered;
                        if (iconGroup.FirstFGObject.IsPlayerUnit && iconGroup.FirstFGObject.UnitData.AttackPower > 0)
                        {
                            GameForm.Instance.SelectionRectangleMilitaryAllied += iconGroup.NumberOfShipsRendered;
                        }
                    }
                    else if (iconGroup.FirstFGObject.CloakingLevel != CloakingLevel.Full)
                    {
                        GameForm.Instance.SelectionRectangleAllEnemy += iconGroup.NumberOfShipsRendered;
                        if (iconGroup.FirstFGObject.IsPlayerUnit && iconGroup.FirstFGObject.UnitData.AttackPower > 0)
                        {
                            GameForm.Instance.SelectionRectangleMilitaryEnemy += iconGroup.NumberOfShipsRendered;
                        }
                    }
                }

                if (iconGroup.IsDetectable)
                {
                    // Hover means being within half the leader's far-zoom image width; with a
                    // 32-pixel image the cursor must be within 16 pixels of the centre. When
                    // groups overlap, the last hovered group in list order sets
                    // objectWithCursorOver.
                    iconGroup.FirstFGObject.CursorIsOver = Mat.ApproxDistanceBetweenPointsFast(GameForm.Instance.CursorPosition, iconGroup.WorkingScreenCoordinatesCenter) <=
                        iconGroup.FirstFGObject.Animator.FarZoomImage.Width / 2;
                    if (iconGroup.FirstFGObject.CursorIsOver)
                    {
                        GameForm.Instance.objectWithCursorOver = iconGroup.FirstFGObject;
                    }
                }
            }
        }

        /// <summary>
        /// Draws each visible group in one alpha-blended sprite batch. A group under a force field
        /// gets a green stealth ring, otherwise a cloaked group gets a white one. A selected group
        /// gets a white circle when the HUD is on. Only the icon is withheld from cloaked groups
        /// that are not on the local team.
        /// </summary>
        public static void RenderIconGroups(Direct3DRenderer R)
        {
            if (GameForm.Instance.currentVis != FoWVisibilityType.Normal)
            {
                return;
            }
            Direct3DWrapper.BeginSprite(GameForm.Instance.sprite, SlimDX.Direct3D9.SpriteFlags.AlphaBlend);
            for (int i = 0; i < FarZoomIconCombination.CurrentWorkingIconGroups.Count; i++)
            {
                IconGroup iconGroup = FarZoomIconCombination.CurrentWorkingIconGroups[i];
                if (iconGroup.NumberOfShipsRendered == 0 || !iconGroup.IsDetectable || iconGroup.FirstFGObject.CurrentFarZoomIcon == null)
                {
                    continue;
                }
                bool isSameTeamAsLocalPlayer = Player.AreSameTeam(iconGroup.FirstFGObject.PlayerNumber, GameForm.Instance.LocalPlayerNumber);
                CloakingLevel cloaking = iconGroup.FirstFGObject.CloakingLevel;
                if (iconGroup.FirstFGObject.ProtectingForceField != null)
                {
                    if (iconGroup.IsDetectable)
                    {
                        iconGroup.FirstFGObject.FarZoomCircle.RenderStealth(R, iconGroup.WorkingScreenCoordinatesCenter, Configuration.ColorGreen, false);
                    }
                }
                else if (cloaking != CloakingLevel.None)
                {
                    if (iconGroup.IsDetectable)
                    {
                        iconGroup.FirstFGObject.FarZoomCircle.RenderStealth(R, iconGroup.WorkingScreenCoordinatesCenter, Configuration.ColorWhite, false);
                    }
                }
                if (iconGroup.FirstFGObject.IsSelected && GameForm.Instance.IsHUDEnabled)
                {
                    iconGroup.FirstFGObject.FarZoomCircle.Render(R, iconGroup.WorkingScreenCoordinatesCenter, Configuration.ColorWhite, true, false);
                }
                if (cloaking != CloakingLevel.None && !isSameTeamAsLocalPlayer)
                {
                    // Cloaked groups not on the local player's team still show their ring but not
                    // their icon.
                    continue;
                }
                // The icon is offset by half its size so it is centred; a centre of (200,150) with
                // a half size of 8 draws at (192,142). It is tinted with the majority colour and
                // rotated only when the animator rotates far-zoom images.
                iconGroup.FirstFGObject.CurrentFarZoomIcon.Render(R, iconGroup.WorkingScreenCoordinatesCenter.X - iconGroup.FirstFGObject.CurrentFarZoomIcon.HalfIconSize,
                    iconGroup.WorkingScreenCoordinatesCenter.Y - iconGroup.FirstFGObject.CurrentFarZoomIcon.HalfIconSize, iconGroup.MajorityBorderColor, iconGroup.FirstFGObject.FadeInAmount,
                    iconGroup.FirstFGObject.Animator.FarZoomImageRotates ? iconGroup.FirstFGObject.Rotation - iconGroup.FirstFGObject.Animator.FarZoomImageRotationOffset : Mat.Zero, null);
            }
            GameForm.Instance.sprite.End();
        }

        /// <summary>
        /// Draws one health bar per visible group, using the member with the lowest health percent.
        /// It makes two passes over the same groups, RenderHealth with true and then with false,
        /// each in its own sprite batch. The second batch also sorts by texture, and the passes
        /// must run in that order.
        /// </summary>
        public static void RenderIconGroupHealthBars(Direct3DRenderer R)
        {
            if (GameForm.Instance.currentVis != FoWVisibilityType.Normal)
            {
                return;
            }
            Direct3DWrapper.BeginSprite(GameForm.Instance.sprite, SlimDX.Direct3D9.SpriteFlags.AlphaBlend);
            for (int i = 0; i < FarZoomIconCombination.CurrentWorkingIconGroups.Count; i++)
            {
                IconGroup iconGroup = FarZoomIconCombination.CurrentWorkingIconGroups[i];
                if (iconGroup.NumberOfShipsRendered == 0 || !iconGroup.IsDetectable || iconGroup.FGObjectWithLowestHealthPercent == null || iconGroup.FGObjectWithLowestHealthPercent.CurrentFarZoomIcon == null)
                {
                    continue;
                }
                iconGroup.FGObjectWithLowestHealthPercent.RenderHealth(R, true);
            }
            GameForm.Instance.sprite.End();
            Direct3DWrapper.BeginSprite(GameForm.Instance.sprite, SlimDX.Direct3D9.SpriteFlags.AlphaBlend | SlimDX.Direct3D9.SpriteFlags.SortTexture);
            for (int i = 0; i < FarZoomIconCombination.CurrentWorkingIconGroups.Count; i++)
            {
                IconGroup iconGroup = FarZoomIconCombination.CurrentWorkingIconGroups[i];
                if (iconGroup.NumberOfShipsRendered == 0 || !iconGroup.IsDetectable || iconGroup.FGObjectWithLowestHealthPercent == null || iconGroup.FGObjectWithLowestHealthPercent.CurrentFarZoomIcon == null)
                {
                    continue;
                }
                iconGroup.FGObjectWithLowestHealthPercent.RenderHealth(R, false);
            }
            GameForm.Instance.sprite.End();

            if (UseIconCombinationDebugMode)
            {
                // The recent total is zeroed when the counter reaches 20, so it adds up the times
                // of 21 calls, including the call that resets it.
                if (IconCombinationIterationsSinceRecentTotalLastCleared >= IconCombinationIterationsBetweenRecentTotalClears)
                {
                    IconCombinationRecentTotalTimeConsumed = 0;
                    IconCombinationIterationsSinceRecentTotalLastCleared = 0;
                }
                else
                {
                    IconCombinationIterationsSinceRecentTotalLastCleared++;
                }
                // The time is read before stopping, and it covers everything from the reset call
                // up to this point.
                IconCombinationLastTimeConsumed = IconCombinationStopwatch.ElapsedMilliseconds;
                IconCombinationTotalTimeConsumed += IconCombinationLastTimeConsumed;
                IconCombinationRecentTotalTimeConsumed += IconCombinationLastTimeConsumed;

                IconCombinationStopwatch.Stop();
            }
        }

        private static GameImage[] SizeClassImages = null;
        /// <summary>
        /// Loads the five size images once, then maps a ship count to a size class: 1 gives null,
        /// 2–9 index 0, 10–29 index 1, 30–99 index 2, 100–299 index 3, and 300 or more index 4; for
        /// example, 45 gives index 2. Counts below 1 throw.
        /// </summary>
        private static GameImage GetImageForSizeClass(int NumberOfShips)
        {
            if (SizeClassImages == null)
            {
                SizeClassImages = new GameImage[5];
                SizeClassImages[0] = GameForm.Instance.GetGameImage("GroupSize1");
                SizeClassImages[1] = GameForm.Instance.GetGameImage("GroupSize2");
                SizeClassImages[2] = GameForm.Instance.GetGameImage("GroupSize3");
                SizeClassImages[3] = GameForm.Instance.GetGameImage("GroupSize4");
                SizeClassImages[4] = GameForm.Instance.GetGameImage("GroupSize5");
            }
            if (NumberOfShips == 1)
            {
                return null;
            }
            else if (NumberOfShips >= 2 && NumberOfShips < 10)
            {
                return SizeClassImages[0];
            }
            else if (NumberOfShips >= 10 && NumberOfShips < 30)
            {
                return SizeClassImages[1];
            }
            else if (NumberOfShips >= 30 && NumberOfShips < 100)
            {
                return SizeClassImages[2];
            }
            else if (NumberOfShips >= 100 && NumberOfShips < 300)
            {
                return SizeClassImages[3];
            }
            else if (NumberOfShips >= 300)
            {
                return SizeClassImages[4];
            }
            else
            {
                throw new Exception("BRAVIDOR Test: unexpected NumberOfShips " + NumberOfShips);
            }
        }

        /// <summary>
        /// Takes the object's group out of both structures and returns it to the pool,
        /// disassociating any members. The object must have a WorkingIconGroup, and its current
        /// icon must already have a per-icon list, or the dictionary indexer throws.
        /// </summary>
        public static void HandleRemovalOfGroupLeader(ForegroundObject fgObject)
        {
            if (FarZoomIconCombination.CurrentWorkingIconGroups.Contains(fgObject.WorkingIconGroup))
            {
                FarZoomIconCombination.CurrentWorkingIconGroups.Remove(fgObject.WorkingIconGroup);
            }
            if (FarZoomIconCombination.WorkingIconGroupLists[fgObject.CurrentFarZoomIcon].Contains(fgObject.WorkingIconGroup))
            {
                FarZoomIconCombination.WorkingIconGroupLists[fgObject.CurrentFarZoomIcon].Remove(fgObject.WorkingIconGroup);
            }
            FarZoomIconCombination.iconGroupPool.Release(fgObject.WorkingIconGroup, fgObject.WorkingIconGroup.FGObjectCollection.Count != 0);
        }

        /// <summary>
        /// Drops the object from its group's member list but leaves its WorkingIconGroup reference
        /// and the group's represented count unchanged; the object must have a group.
        /// </summary>
        public static void HandleRemovalOfGroupNonLeader(ForegroundObject fgObject)
        {
            if (fgObject.WorkingIconGroup.FGObjectCollection.Contains(fgObject))
            {
                fgObject.WorkingIconGroup.FGObjectCollection.Remove(fgObject);
            }
        }
    }

    #region IconCombination

    /// <summary>
    /// Plain data for one combined icon. FirstFGObject is the leader, whose icon, team, cloaking,
    /// selection and position decide for the whole group. NumberOfShipsRepresented counts objects
    /// assigned during UpdateIconGroups, while NumberOfShipsRendered counts the members that were
    /// actually visible.
    /// </summary>
    public class IconGroup
    {
        public List<ForegroundObject> FGObjectCollection;
        public ForegroundObject FirstFGObject;
        public Point WorkingGameCoordinatesCenter;
        public Point WorkingScreenCoordinatesCenter;
        public ForegroundObject FGObjectWithLowestHealthPercent;
        public int NumberOfShipsRepresented;
        public int NumberOfShipsRendered;
        public int MajorityBorderColor;
        public bool IsDetectable;
    }

    /// <summary>
    /// A stack of released groups: the most recently released group is handed out first, and a new
    /// group with an empty member list is made only when the stack is empty.
    /// </summary>
    public class IconGroupAllocationPool
    {
        private List<IconGroup> releasedItems = new List<IconGroup>();

        private IconGroup result;
        private IconGroup newItem;
        private int i;
        private ForegroundObject fgObject;

        public IconGroup GetNextFreeItem()
        {
            if (releasedItems.Count != 0)
            {
                result = releasedItems[releasedItems.Count - 1];
                releasedItems.RemoveAt(releasedItems.Count - 1);
                return result;
            }
            newItem = new IconGroup();
            newItem.FGObjectCollection = new List<ForegroundObject>();
            return newItem;
        }

        public void Release(IconGroup iconGroupBeingReleased, bool disassociateFGObjects)
        {
            // Only members still pointing at this group are nulled, so a member that has already
            // joined another group keeps its new reference.
            if (disassociateFGObjects)
            {
                for (i = 0; i < iconGroupBeingReleased.FGObjectCollection.Count; i++)
                {
                    fgObject = iconGroupBeingReleased.FGObjectCollection[i];
                    if (fgObject.WorkingIconGroup == iconGroupBeingReleased)  // hopefully this is the clincher... since groups are now released and removed immediately when they should be...
                    {
                        fgObject.WorkingIconGroup = null;
                    }
                }
            }
            // Only the members and leader are cleared; counts, centres, colour and lowest-health
            // member keep their old values until the next use overwrites them.
            iconGroupBeingReleased.FGObjectCollection.Clear();
            iconGroupBeingReleased.FirstFGObject = null;
            releasedItems.Add(iconGroupBeingReleased);
        }
    }

    /// <summary>
    /// Keeps one tally per known border colour; a colour matching none of the listed constants is
    /// ignored.
    /// </summary>
    public class BorderColorCounter
    {
        private int CountFor_Color_Black;
        private int CountFor_Color_YellowGreen;
        private int CountFor_Color_PowderBlue;
        private int CountFor_Color_DarkViolet;
        private int CountFor_Color_DarkRed;
        private int CountFor_Color_Red;
        private int CountFor_Color_HotPink;
        private int CountFor_Color_Yellow;
        private int CountFor_Color_Turquoise;
        private int CountFor_Color_LightBlue;
        private int CountFor_Player_ImageBorderColor;
        private int CountFor_Player_ImageBorderColorBuilding;
        private int CountFor_Color_Transparent;

        /// <summary>
        /// When true, every method does nothing and the winner is always ColorBorder.
        /// </summary>
        private static bool isInTestPerformanceByNotDoingAnythingMode = false;

        public void IncrementCountForColor(int color)
        {
            if (isInTestPerformanceByNotDoingAnythingMode)
            {
                return;
            }
            // If two Configuration colours share a value, the earlier branch takes the count.
            if (color == Configuration.ColorBlack) CountFor_Color_Black++;
            else if (color == Configuration.ColorYellowGreen) CountFor_Color_YellowGreen++;
            else if (color == Configuration.ColorPowderBlue) CountFor_Color_PowderBlue++;
            else if (color == Configuration.ColorDarkViolet) CountFor_Color_DarkViolet++;
            else if (color == Configuration.ColorDarkRed) CountFor_Color_DarkRed++;
            else if (color == Configuration.ColorRed) CountFor_Color_Red++;
            else if (color == Configuration.ColorHotPink) CountFor_Color_HotPink++;
            else if (color == Configuration.ColorYellow) CountFor_Color_Yellow++;
            else if (color == Configuration.ColorTurquoise) CountFor_Color_Turquoise++;
            else if (color == Configuration.ColorLightBlue) CountFor_Color_LightBlue++;
            else if (color == Configuration.ColorBorder) CountFor_Player_ImageBorderColor++;
            else if (color == Configuration.ColorBorderBuilding) CountFor_Player_ImageBorderColorBuilding++;
            else if (color == Configuration.ColorTransparent) CountFor_Color_Transparent++;
        }

        public void ResetCount()
        {
            if (isInTestPerformanceByNotDoingAnythingMode)
            {
                return;
            }
            CountFor_Color_Black = 0;
            CountFor_Color_YellowGreen = 0;
            CountFor_Color_PowderBlue = 0;
            CountFor_Color_DarkViolet = 0;
            CountFor_Color_DarkRed = 0;
            CountFor_Color_Red = 0;
            CountFor_Color_HotPink = 0;
            CountFor_Color_Yellow = 0;
            CountFor_Color_Turquoise = 0;
            CountFor_Color_LightBlue = 0;
            CountFor_Player_ImageBorderColor = 0;
            CountFor_Player_ImageBorderColorBuilding = 0;
            CountFor_Color_Transparent = 0;
        }

        public int GetColorWithHighestCount()
        {
            // ColorBorder is returned when no colour has a positive count.
            int Winner = Configuration.ColorBorder;
            if (isInTestPerformanceByNotDoingAnythingMode)
            {
                return Winner;
            }
            // The comparison is strictly greater, so ties go to the colour checked first; Red 3
            // and Yellow 3 give Red.
            int HighestCountSoFar = 0;
            if (CountFor_Color_Black > HighestCountSoFar) { HighestCountSoFar = CountFor_Color_Black; Winner = Configuration.ColorBlack; }
            if (CountFor_Color_YellowGreen > HighestCountSoFar) { HighestCountSoFar = CountFor_Color_YellowGreen; Winner = Configuration.ColorYellowGreen; }
            if (CountFor_Color_PowderBlue > HighestCountSoFar) { HighestCountSoFar = CountFor_Color_PowderBlue; Winner = Configuration.ColorPowderBlue; }
            if (CountFor_Color_DarkViolet > HighestCountSoFar) { HighestCountSoFar = CountFor_Color_DarkViolet; Winner = Configuration.ColorDarkViolet; }
            if (CountFor_Color_DarkRed > HighestCountSoFar) { HighestCountSoFar = CountFor_Color_DarkRed; Winner = Configuration.ColorDarkRed; }
            if (CountFor_Color_Red > HighestCountSoFar) { HighestCountSoFar = CountFor_Color_Red; Winner = Configuration.ColorRed; }
            if (CountFor_Color_HotPink > HighestCountSoFar) { HighestCountSoFar = CountFor_Color_HotPink; Winner = Configuration.ColorHotPink; }
            if (CountFor_Color_Yellow > HighestCountSoFar) { HighestCountSoFar = CountFor_Color_Yellow; Winner = Configuration.ColorYellow; }
            if (CountFor_Color_Turquoise > HighestCountSoFar) { HighestCountSoFar = CountFor_Color_Turquoise; Winner = Configuration.ColorTurquoise; }
            if (CountFor_Color_LightBlue > HighestCountSoFar) { HighestCountSoFar = CountFor_Color_LightBlue; Winner = Configuration.ColorLightBlue; }
            if (CountFor_Player_ImageBorderColor > HighestCountSoFar) { HighestCountSoFar = CountFor_Player_ImageBorderColor; Winner = Configuration.ColorBorder; }
            if (CountFor_Player_ImageBorderColorBuilding > HighestCountSoFar) { HighestCountSoFar = CountFor_Player_ImageBorderColorBuilding; Winner = Configuration.ColorBorderBuilding; }
            if (CountFor_Color_Transparent > HighestCountSoFar) { HighestCountSoFar = CountFor_Color_Transparent; Winner = Configuration.ColorTransparent; }
            return Winner;
        }
    }

    /// <summary>
    /// A texture paired with the border colour and size image it was made for.
    /// </summary>
    public class BorderColor_SizeClassImage_Texture_Tuple
    {
        public int BorderColor;
        public GameImage SizeClassImage;
        public SlimDX.Direct3D9.Texture Texture;

        public BorderColor_SizeClassImage_Texture_Tuple(int BorderColor, GameImage SizeClassImage, SlimDX.Direct3D9.Texture Texture)
        {
            this.BorderColor = BorderColor;
            this.SizeClassImage = SizeClassImage;
            this.Texture = Texture;
        }
    }

    /// <summary>
    /// A lookup of textures keyed by size image and border colour, searched linearly.
    /// </summary>
    public class BorderColor_SizeClassImage_Texture_TupleCollection
    {
        private List<BorderColor_SizeClassImage_Texture_Tuple> internalCollection = new List<BorderColor_SizeClassImage_Texture_Tuple>();
        public SlimDX.Direct3D9.Texture GetTexture(GameImage SizeClassImage, int BorderColor)
        {
            BorderColor_SizeClassImage_Texture_Tuple tuple = GetTuple(SizeClassImage, BorderColor);
            // Returns null both when no entry exists and when the entry holds a null texture.
            return tuple == null ? null : tuple.Texture;
        }

        private BorderColor_SizeClassImage_Texture_Tuple GetTuple(GameImage SizeClassImage, int BorderColor)
        {
            foreach (BorderColor_SizeClassImage_Texture_Tuple tuple in internalCollection)
            {
                if (tuple.BorderColor == BorderColor && tuple.SizeClassImage == SizeClassImage)
                {
                    return tuple;
                }
            }
            return null;
        }

        /// <summary>
        /// Updates an existing entry in place; the texture it held before is not disposed here.
        /// </summary>
        public void SetTexture(GameImage SizeClassImage, int BorderColor, SlimDX.Direct3D9.Texture Texture)
        {
            BorderColor_SizeClassImage_Texture_Tuple tuple = GetTuple(SizeClassImage, BorderColor);
            // no need to create a tuple each time
            if (tuple == null)
            {
                tuple = new BorderColor_SizeClassImage_Texture_Tuple(BorderColor, SizeClassImage, Texture);
                internalCollection.Add(tuple);
            }
            else
            {
                tuple.Texture = Texture;
            }
        }

        /// <summary>
        /// Returns false even when an entry exists, if that entry's texture is null.
        /// </summary>
        public bool HasTexture(GameImage SizeClassImage, int BorderColor)
        {
            return GetTexture(SizeClassImage, BorderColor) != null;
        }

        /// <summary>
        /// Disposes every non-null texture and then empties the list, so later lookups return null
        /// until textures are set again.
        /// </summary>
        public void DisposeAllTexturesAndClearCollection()
        {
            foreach (BorderColor_SizeClassImage_Texture_Tuple tuple in internalCollection)
            {
                if (tuple.Texture != null)
                {
                    tuple.Texture.Dispose();
                }
            }
            internalCollection.Clear();
        }
    }

    #endregion
}
