namespace AIWar
{
    /// <summary>
    /// Each member pairs an operation name with a case, as the quoted strings in its summary show.
    /// Members are numbered in declaration order, so inserting or reordering one shifts the value
    /// of every later member, including Length.
    /// </summary>
    public enum ActionThrottlingCategory
    {
        /// <summary>
        /// "GetTargets" "AGGREGATE_LEADER_WITH_NO_TARGET_LIST"
        /// </summary>
        GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST,
        /// <summary>
        /// "GetTargets" "AGGREGATE_LEADER_WITH_NO_IN_RANGE_TARGET_LIST"
        /// </summary>
        GetTargets_AGGREGATE_LEADER_WITH_NO_IN_RANGE_TARGET_LIST,
        /// <summary>
        /// "GetTargets" "AGGREGATE_LEADER_WITH_OLD_TARGET_LIST"
        /// </summary>
        GetTargets_AGGREGATE_LEADER_WITH_OLD_TARGET_LIST,
        /// <summary>
        /// "UpdateFromAggregate" "AGGREGATE_SUBSCRIBER_WITH_NO_TARGET_LIST"
        /// </summary>
        UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_TARGET_LIST,
        /// <summary>
        /// "UpdateFromAggregate" "AGGREGATE_SUBSCRIBER_WITH_NO_IN_RANGE_TARGET_LIST"
        /// </summary>
        UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_IN_RANGE_TARGET_LIST,
        /// <summary>
        /// "UpdateFromAggregate" "AGGREGATE_SUBSCRIBER_WITH_OLD_TARGET_LIST"
        /// </summary>
        UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_OLD_TARGET_LIST,
        /// <summary>
        /// "UpdateFromAggregate" "AGGREGATE_SUBSCRIBER_WITH_CURRENT_TARGET_LIST"
        /// </summary>
        UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_CURRENT_TARGET_LIST,
        /// <summary>
        /// "GetTargets" "NON_AGGREGATED_WITH_NO_TARGET_LIST"
        /// </summary>
        GetTargets_NON_AGGREGATED_WITH_NO_TARGET_LIST,
        /// <summary>
        /// "GetTargets" "NON_AGGREGATED_WITH_OLD_TARGET_LIST"
        /// </summary>
        GetTargets_NON_AGGREGATED_WITH_OLD_TARGET_LIST,
        /// <summary>
        /// "GetTargets" "MINOR_FACTION"
        /// </summary>
        GetTargets_MINOR_FACTION,
        /// <summary>
        /// "FindAggregateDataSource" "MINOR_FACTION"
        /// </summary>
        FindAggregateDataSource_MINOR_FACTION,
        /// <summary>
        /// "UpdateFromAggregate" "MINOR_FACTION"
        /// </summary>
        UpdateFromAggregate_MINOR_FACTION,
        /// <summary>
        /// "GetTargets" "EVERYONE_ELSE"
        /// </summary>
        GetTargets_EVERYONE_ELSE,
        /// <summary>
        /// "FindAggregateDataSource"
        /// </summary>
        FindAggregateDataSource,
        /// <summary>
        /// "CheckChaseAndRetreatFromGuardPost"
        /// </summary>
        CheckChaseAndRetreatFromGuardPost,
        /// <summary>
        /// "FireExplosion"
        /// </summary>
        FireExplosion,
        /// <summary>
        /// "TryFindOther"
        /// </summary>
        TryFindOther,
        /// <summary>
        /// "CollisionChecks"
        /// </summary>
        CollisionChecks,
        /// <summary>
        /// "CollisionChecks_ColdStorage"
        /// </summary>
        CollisionChecks_ColdStorage,
        /// <summary>
        /// Length equals the number of categories only while it stays last. New categories go above
        /// it, or anything that counts categories through Length will miss them.
        /// </summary>
        Length
    }
}
