using System;
using System.Collections.Concurrent;

namespace ActionService
{
    /// <summary>
    /// Name constants for the device families, one for each access object provided by
    /// AccessDaoFactory.
    /// </summary>
    public class DeviceNames
    {   // Different device names supported by the daq explorer
        public const string RWD = "Rwd";
        public const string SAM = "Sam";
        public const string MFP = "Mfp";
        public const string MFC = "Mfc";
        public const string ULC = "Ulc";
        public const string DES = "Des";
        public const string TYPEB = "TypeB";

        public const string ISO15693 = "ISO15693";
        public const string ISOlayers = "IsoLayers";
        public const string EPCUID = "EPCUID";
        public const string ICODE = "ICODE";
        public const string NTAG = "NTAG";
        public const string IDentity = "IDentity";

    }//class DeviceNames


    /// <summary>
    /// Access object for Type B commands. It also switches the reader between card protocols before
    /// a command runs.
    /// </summary>
    public class AccessTypeBDao : ITypeBDao
    {
        /// <summary>
        /// Check if the commands can be executed for the daq explorer
        /// </summary>
        /// <returns>true – Command can be executed, false – Command shouldn't be executed</returns>
        /// <remarks>None</remarks>
        public Boolean CanExecuteCommands()
        {
            // A reader counts as selected only when the name is non-empty and is not the "Not
            // Used" placeholder.
            if (String.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader))
            {
                return false;
            }
            else
            {
                if (CommObjects.Instance.m_SelectedReader == "Not Used")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        } // End of CanExecuteCommands


        /// <summary>
        /// Apply the protocol settings per command selected on the Action Service panel
        /// </summary>
        /// /// <param name="sendData">Data structure of CardTypeBData that contains the protocol info to be set </param>
        /// <returns> Date structure CardTypeBData that contains success status, error message and processing time </returns>
        /// <remarks>None</remarks>
        public CardTypeBData ApplyPrtocolSettings(CardTypeBData sendData)
        {
            CardTypeBData retValue = new CardTypeBData();
            retValue.Status = -1;

            // The logging flag is shared state on CommObjects and is overwritten on every call, so
            // a command without "DisableLoging" switches logging back on for later commands as
            // well.
            if (sendData.ArgumentMap.ContainsKey("DisableLoging"))
            {
                CommObjects.Instance.m_disableLoging = true;
            }
            else
            {
                CommObjects.Instance.m_disableLoging = false;
            }

            try
            {
                // The keys are tested in this order, so if several protocol keys are present,
                // TYPE_A wins over ISO15693, which wins over EPCUID.
                if (sendData.ArgumentMap.ContainsKey("TYPE_A"))
                {
                    retValue = CheckSuccess(CommObjects.Instance.m_hal.ApplyProtocolSettings(BraviNor.Hal.CardType.ISO14443A));
                }
                else if (sendData.ArgumentMap.ContainsKey("TYPE_ISO15693"))
                {
                    // ISO15693 is applied only on these reader types. On any other reader nothing
                    // is sent, and the result keeps Status -1 with no error message.
                    if (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701 || CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX ||
                    CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode || CommObjects.Instance.cl_reader == CL_READER.RC_663 || CommObjects.Instance.cl_reader == CL_READER.PN_7462AU)
                    {
                        retValue = CheckSuccess(CommObjects.Instance.m_hal.ApplyProtocolSettings(BraviNor.Hal.CardType.ISO15693));
                    }
                }
                else if (sendData.ArgumentMap.ContainsKey("TYPE_EPCUID"))
                {
                    // EPC/UID is allowed on a smaller set of readers than ISO15693; RC_663 and
                    // PN_7462AU are not in this list. Other readers get Status -1 with no error
                    // message.
                    if (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701 || CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode)
                    {
                        retValue = CheckSuccess(CommObjects.Instance.m_hal.ApplyProtocolSettings(BraviNor.Hal.CardType.ICODEEPCUID));
                    }
                }
                else
                {
                    // With no protocol key, Type A is applied by default.
                    retValue = CheckSuccess(CommObjects.Instance.m_hal.ApplyProtocolSettings(BraviNor.Hal.CardType.ISO14443A));
                }
            }
            catch (TypeBException ex)
            {
                retValue.ErrorMessage = ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception ex)
            {
                retValue.ErrorMessage = ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }

            return retValue;
        }// End of ApplyPrtocolSettings

        /// <summary>
        /// Apply the protocol settings per for type A
        /// </summary>
        /// /// <param name="sendData">Data structure of CardTypeBData that contains the protocol info to be set </param>
        /// <returns> Date structure CardTypeBData that contains success status, error message and processing time </returns>
        /// <remarks>None</remarks>
        public CardTypeBData ApplyPrtocolSettings_TypeA(CardTypeBData sendData)
        {
            CardTypeBData retValue = new CardTypeBData();
            retValue.Status = -1;

            // Same mapping as ApplyPrtocolSettings, but Type A is always applied and sendData is
            // not read.
            try
            {
                retValue = CheckSuccess(CommObjects.Instance.m_hal.ApplyProtocolSettings(BraviNor.Hal.CardType.ISO14443A));
            }
            catch (TypeBException ex)
            {
                retValue.ErrorMessage = ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception ex)
            {
                retValue.ErrorMessage = ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }

            return retValue;
        }// End of ApplyPrtocolSettings TypeA


        /// <summary>
        /// Check status of execution
        /// </summary>
        /// <param name="status">Status_t type variable</param>
        /// <returns> Date structure CardTypeBData that contains success status, error message and processing time </returns>
        /// <remarks>None</remarks>
        private CardTypeBData CheckSuccess(BraviNor.Status_t status)
        {
            // Filled by GetConfig only on the error path.
            Int32 msec = 0;

            CardTypeBData retValue = new CardTypeBData();
            retValue.Status = -1;

            // The message is built from the status before it is checked, so a successful result
            // also carries this text; callers should decide success from Status, not from an empty
            // ErrorMessage.
            TypeBException tbex = new TypeBException(status);
            retValue.ErrorMessage = tbex.Message;

            // Status mapping: 0 means OK, 1 means the wrong-state MIFARE Plus error, which is
            // passed back as a soft result instead of an exception; every other code throws.
            if (status.Equals(BraviNor.Error_Gen.OK))
            {
                retValue.Status = 0;
            }
            else if (true ==
                 status.Equals(BraviNor.Error_CompCode.WRONG_STATE,
                               BraviNor.Error_Param.WRONG_STATE_MFPLUS))
            {
                retValue.Status = 1;
            }
            else
            {
                // The current time is read from the HAL before the error is raised.
                CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.CURRENTTIME, out msec);
                retValue.ProcessingTime = "";
                throw tbex;
            }

            return retValue;
        } // End of CheckSuccess
    }


    /// <summary>
    /// Each property returns a new access object on every read, so no state is shared between two
    /// reads of the same property.
    /// </summary>
    public class AccessDaoFactory : DaoFactory
    {
        public override IRwdDao RwdDao
        {
            get { return new AccessRwdDao(); }
        }

        public override ISamDao SamDao
        {
            get { return new AccessSamDao(); }
        }

        //Added for MFP
        public override IMfpDao MfpDao
        {
            get { return new AccessMfpDao(); }
        }

        //Added for MFC
        public override IMfcDao MfcDao
        {
            get { return new AccessMfcDao(); }
        }

        //Added for ULC
        public override IUlcDao UlcDao
        {
            get { return new AccessUlcDao(); }
        }

        //Added for DES
        public override IDesDao DesDao
        {
            get { return new AccessDesDao(); }
        }

        //Added for TYPE B
        public override ITypeBDao TypeBDao
        {
            get { return new AccessTypeBDao(); }
        }

        //Added for ISO15693
        public override IISO15693Dao ISO15693Dao
        {
            get { return new AccessISO15693Dao(); }
        }

        //Added for ISO LAYERS
        public override IIsoLayersDao IsoLayersDao
        {
            get { return new AccessIsoLayersDao(); }
        }

        //Added for EPC UID
        public override IEPCUIDDao EPCUIDDao
        {
            get { return new AccessEPCUIDDao(); }
        }

        //Added for I CODE
        public override IICodeDao ICodeDao
        {
            get { return new AccessICodeDao(); }
        }

        //Added for NTAG
        public override INtagi2cDao Ntagi2cDao
        {
            get { return new AccessNtagi2cDao(); }
        }

        //Added for IDENTITY
        public override IIdentityDao IdentityDao
        {
            get { return new AccessIdentityDao(); }
        }

    }
}
