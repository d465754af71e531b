namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// The Status values of a SAM command's result, as AccessSamDao.CheckSuccess sets them: done,
    /// or more frames to come.
    /// </summary>
    public enum HalStatus
    {
        HAL_SUCCESS = 0,
        HAL_CHAINING = 1
    }
}
