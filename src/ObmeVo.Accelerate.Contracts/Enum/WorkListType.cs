namespace ObmeVo.Accelerate.Contracts.Enum
{
    /// <summary>
    /// Work list kinds, named as Constants.WorkListTypeKeys.
    /// </summary>
    public enum WorkListType
    {
        BestFit,
        AllWorks,
        AllWorksCreatedByMe,
        AllWorksApplied
    }
}
