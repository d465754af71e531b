namespace BraviNor.palI18000p3m3
{
    public enum Confic : byte
    {
	    /// <summary>
	    /// The identifiers are not consecutive: TXLASTBITS is 0x03 and TIMEOUT_VALUE_MS is 0x0E.
	    /// </summary>
	    TIMEOUT_VALUE_MS    = 0x0E,    /*!< To set timeout value in ms */
	    TXLASTBITS          = 0x03,    /*!< To set txlastbits for partial byte transmission. */
    }

    public enum MemBanks : byte
    {
        /// <summary>
        /// The four memory banks fit in two bits, 0 to 3.
        /// </summary>
        RESERVERD   = 0x00,    /**< Reserved section */
        UII         = 0x01,    /**< UII section */
        TID         = 0x02,    /**< TID section */
        USER        = 0x03,    /**< USER section */
    }

    /**\brief Inventory Matching rule - Sel
    */
    public enum Sel : byte
    {
        /// <summary>
        /// Both 00 and 01 select all tags. Only 10 and 11 filter on SL.
        /// </summary>
        ALL_00   = 0x00,   /**< All Sl value matching rule - 00 */
	    ALL_01   = 0x01,   /**< All Sl value matching rule - 01 */

	    NOT_SL   = 0x02,   /**< Not Only Sl value matching rule - all Sl value but Sl */
	    SL       = 0x03,   /**< Only Sl value matching rule - only Sl value */
    }

    /**\brief  Inventory Session
    */
    public enum Session : byte
    {
        S0      =   0x00,      /**< session s0 */
        S1      =   0x01,      /**< session s1 */
        S2      =   0x02,      /**< session s2 */
        S3      =   0x03,      /**< session s3 */
    }

    public enum Targets : byte
    {
        /// <summary>
        /// Values step by two, so sessions S1 and S3 have no member. SL is 0x04.
        /// </summary>
        INVENTORIED_S0 =    0x00,        /**< Inventoried flag of session S0. */
        INVENTORIED_S2 =    0x02,        /**< Inventoried flag of session S2. */
        SL             =    0x04,        /**< SL flag. */
    }

    public enum UpDn : byte
    {
        /// <summary>
        /// These are three-bit patterns: 110 increments, 000 leaves unchanged, 011 decrements.
        /// </summary>
        INCREMENT =    0x06,        /**< To Increment in Query Adjust command  */
        NOCHANGE  =    0x00,        /**< To Not change in Query Adjust command  */
        DECREMENT =    0x03,        /**< To Decrement in Query Adjust command  */
    }

    /**\brief M
    */
    public enum M : byte
    {
        /// <summary>
        /// The stored code is not the divide ratio itself: 0x02 means divide by 2 and 0x03 means
        /// divide by 4.
        /// </summary>
        MANCHESTER_2   = 0x02,          /**< Link divide ratio of 2 (RTcal divide by 2) - Manchester 2*/
        MANCHESTER_4   = 0x03,          /**< Link divide ratio of 4 (RTcal divide by 4) - Manchester 4*/
    }

    /**\brief TRext
    */
    public enum LF : byte
    {
        /// <summary>
        /// 0 gives 423.75 kHz and 1 gives 847.5 kHz, which is twice the rate.
        /// </summary>
        LF_423KHZ                  = 0x00,      /**< Pilot tone of 423.75kHz -
                                                     PR-ASK and SSB reader-talk-first protocol
                                                     parameters  */

        LF_847KHZ                   = 0x01,      /**< Pilot tone of 847.5kHz -
                                                     PR-ASK and SSB reader-talk-first protocol
                                                     parameters  */
    }

    /**\brief ACK Option
    */
    public enum AckOption : byte
    {
        USE_CRC     = 0x00,     //   To list tag which can shall send pc+epc+crc in response to ack
        USE_HANDLE  = 0x01,     //   To list tag which can shall send pc+epc+handle in response to ack

    }
}
