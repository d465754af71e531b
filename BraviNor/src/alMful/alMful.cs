namespace BraviNor.alMful
{
    /// <summary>
    /// Lock strength rises with the value: 0 unlocks, 1 locks, 2 locks permanently.
    /// </summary>
    public enum LockSign : byte
    {
        UNLOCK          = 0x00,     /**< Unlock a Page. */
        LOCK            = 0x01,     /**< Lock a page. */
        PERMENT_LOCK    = 0x02,     /**< Permenently lock a page*/
    }

    /// <summary>
    /// Here diversification on is 0x02, whereas Authenticate uses 0x01 for it. In this type 0x01
    /// still means no diversification.
    /// </summary>
    public enum PwdAuthOption : byte
    {
        DIV_OFF                 = 0x00,     /**< Password authentication without diversification. */
        DIV_OFF_INPUT_NOT_AVAILABLE         = 0x01,     /**< Password authentication without diversification but Div_input_not available.*/
        DIV_ON                  = 0x02,     /**< Password authentication with diversification. */
    }

    public enum Authenticate : byte
    {
        DIVERSIFICATION_OFF       = 0x00,     /**< Authentication without diversification. */
        DIVERSIFICATION_ON        = 0x01,     /**< Authentication with diversification. */
    }
}
