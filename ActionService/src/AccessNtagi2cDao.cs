using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using GALRENIA.Log;
using System.Diagnostics;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using BraviNor;
using BraviNor.alICode;
using BraviNor.Hal;
using GALRENIA.Resources;
namespace ActionService
{
	/// <summary>
	/// This class act as a data layer and gives all Module related data
	/// 
	/// </summary>
	/// <remarks>NTAG I2C DAO</remarks>
    public class AccessNtagi2cDao : INtagi2cDao
    {
        /// <summary>
        /// Every public method reads boxed arguments from sendData.ArgumentMap by key and runs
        /// reader-library commands through the CommObjects singleton. It returns a new Ntagi2cData
        /// whose Status is 0 only when the last checked call succeeded and -1 otherwise. Results go
        /// into ArgumentMap as a two-element list of value and type. Failures come back in the
        /// result and are not thrown, except where argument reads sit outside a try.
        /// </summary>
        private readonly string SUCCESS = new BraviNor.Status_t((BraviNor.Error_CompCode)1, BraviNor.Error_Gen.SUCCESS).ToString();

		//*****************************************************************
		//
		// Public Methods
		//
		//*****************************************************************
		///<summary>
        ///  This Function will check the Status condition whether we can execute the command or not.
        ///</summary>
        ///<param name="None">None</param>
        ///<returns>returns True or False</returns>
        public bool CanExecuteCommands()
        {
            // Returns false when neither the contactless nor the PC/SC reader name is set. null
            // and the empty string both count as unset.
            if (string.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader) && string.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader))
            {
                return false;
            }

            // Returns true as soon as either name is set and differs from the "Not Used" marker.
            // An unset name counts as "Not Used".
            if ((!string.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader) && CommObjects.Instance.m_SelectedReader != "Not Used") || (!string.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader) && CommObjects.Instance.m_SelectedPCSCReader != "Not Used"))
            {
                return true;
            }

            return false;
        }
		/// <summary>
		/// This Method Authenticates the Card
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data, Byte data</returns>
        public Ntagi2cData Authenticate(Ntagi2cData sendData)
        {
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
            try
            {
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                // Each map value must be boxed as exactly the cast type: a byte here, even though
                // it is then held in an int. A boxed int 3 throws InvalidCastException, which the
                // general catch turns into Status -1 with the cast message.
                int KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                int KeyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                // With the software keystore the key is written into entry KeyNo, position 0,
                // before authenticating. It is always stored as KT_DES.
                if (UseSWKeyStore)
                {
					//
                    // Set the software key in to Keystore.
					//
                    byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    // Each CheckSuccess result replaces retValue. A keystore step that fails with
                    // a status CheckSuccess returns instead of throwing is overwritten by the next
                    // step, so the caller sees only the authentication result.
                    retValue = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.KT_DES));
                    // Clone passes a copy, so the caller's array itself is never handed to the
                    // keystore.
                    retValue = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.KT_DES, SWKey.Clone() as byte[], KeyVersion));
                }
                
                //
                // Call MFUltralightC
                //
                retValue = CheckSuccess(CommObjects.Instance.m_mful.UlcAuthenticate(KeyNo, KeyVersion));
            }
            catch(Ntagi2cException Ex)
            {
                // Both catches give the same result: Status -1, the exception text and an empty
                // time. CheckSuccess failures arrive as Ntagi2cException. A missing key, a wrong
                // boxed type or a failing Clone arrives through the general catch.
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method UltralightReads the requested Data from the card
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data, Byte data</returns>
        public Ntagi2cData UltralightRead(Ntagi2cData sendData)
        {
			
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            try
            {
                byte PageNo = (byte)sendData.ArgumentMap["PageNo"][0];
                byte[] RetData = null;
                
                retValue = CheckSuccess(CommObjects.Instance.m_mful.Read(PageNo, out RetData));
                // RetData is cloned so that the result map does not share the library's buffer. If
                // Read returns a failure that CheckSuccess passes back without throwing and
                // RetData is still null, Clone throws NullReferenceException. The general catch
                // then replaces the status text with that exception's message.
                retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }
		/// <summary>
		/// This Method UltralightWrites the requested Data to the card
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data, Byte data</returns>
        public Ntagi2cData UltralightWrite(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
            try
            {
                // PageNo is a single byte, so pages 0 to 255 can be named. No length check is made
                // on Data before the write.
                byte PageNo = (byte)sendData.ArgumentMap["PageNo"][0];
                byte[] Data = (byte[])sendData.ArgumentMap["Data"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_mful.Write(PageNo, Data));
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method FastWrites the Requested Data in to card
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data, Byte data</returns>
        public Ntagi2cData UltralightFastWrite(Ntagi2cData sendData)
        {
			
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                // Data goes to FastWrite whole; no page address is taken from the map.
                byte[] Data = (byte[])sendData.ArgumentMap["Data"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_mful.FastWrite(Data));
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method UltralightWrites the Requested Data in to card
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data, Byte data</returns>
        public Ntagi2cData UltralightWriteComp(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte PageNo = (byte)sendData.ArgumentMap["PageNo"][0];
                byte[] Data = (byte[])sendData.ArgumentMap["Data"][0];
                // Compatibility write uses the same PageNo and Data keys as UltralightWrite.
                retValue = CheckSuccess(CommObjects.Instance.m_mful.CompatiblityWrite(PageNo, Data));
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Do Password Authentication
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data</returns>
        public Ntagi2cData UltralightPasswdAuth(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte[] Passwd = (byte[])sendData.ArgumentMap["Passwd"][0];
                byte[] Pack = null;
                retValue = CheckSuccess(CommObjects.Instance.m_mful.PwdAuth(Passwd, out Pack));
                // PACK is always added, holding null when the library returned none, so callers
                // can read the key without checking for it. The ISO 15693 block readers below add
                // Data only when it is non-null.
                if (Pack != null)
                {
                    retValue.ArgumentMap.Add("PACK", new List<object> { Pack.Clone(), typeof(byte[]) });
                }
                else
                {
                    retValue.ArgumentMap.Add("PACK", new List<object> { null, typeof(byte[]) });
                }
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method UltralightIncrements the Requested Counter by requested Addition
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data</returns>
        public Ntagi2cData UltralightIncrementCntr(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
            try
            {
                byte Counter = (byte)sendData.ArgumentMap["Counter"][0];
                byte[] Data = (byte[])sendData.ArgumentMap["Data"][0];
                // Counter and Data go to the library unchanged; no range or length check is made
                // here.
                retValue = CheckSuccess(CommObjects.Instance.m_mful.IncrCnt(Counter, Data));
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method ReadsCounter of the requested counter type
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data</returns>
        public Ntagi2cData UltralightReadCntr(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
            try
            {
                byte Counter = (byte)sendData.ArgumentMap["Counter"][0];
                byte[] RetData = null;
                retValue = CheckSuccess(CommObjects.Instance.m_mful.ReadCnt(Counter, out RetData));
                retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }
		
		/// <summary>
		/// This Method ReadsCounter of the NTAG Card
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data</returns>
        public Ntagi2cData NTAGReadCntr(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
            try
            {
                // Counter number 2 is fixed and no key is read from the map, so sendData may be
                // empty.
                byte Counter = 2;
                byte[] RetData = null;
                retValue = CheckSuccess(CommObjects.Instance.m_mful.ReadCnt(Counter, out RetData));
                retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Checks Tearing Event for the Requested Counter Type
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data</returns>
        public Ntagi2cData UltralightCheckTearingEvent(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
            try
            {
                byte Counter = (byte)sendData.ArgumentMap["Counter"][0];
                byte[] RetData = null;
                retValue = CheckSuccess(CommObjects.Instance.m_mful.ChkTearingEvent(Counter, out RetData));
                retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Gets the Version Info on the Card
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data</returns>
        public Ntagi2cData UltralightGetVersion(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
            try
            {
                byte[] VersionInfo = null;
                retValue = CheckSuccess(CommObjects.Instance.m_mful.GetVersion(out VersionInfo));
                retValue.ArgumentMap.Add("Data", new List<object> { VersionInfo.Clone(), typeof(byte[]) });
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Performs UltralightSectorSelect
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data, Byte data</returns>
		
        public Ntagi2cData UltralightSectorSelect(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
            try
            {
                byte Sector = (byte)sendData.ArgumentMap["Sector"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_mful.SectorSelect(Sector));
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method UltralightFastReads multiple Pages and returns the Response 
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data, Byte data</returns>
        public Ntagi2cData UltralightFastRead(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
            try
            {
                // Start and end page are passed as given. No order check is made here, so an
                // inverted range goes to the library unchanged.
                byte PageAddr_Start = (byte)sendData.ArgumentMap["StartAddr"][0];
                byte PageAddr_End = (byte)sendData.ArgumentMap["EndAddr"][0];
                byte[] RetData = null;
                retValue = CheckSuccess(CommObjects.Instance.m_mful.FastRead(PageAddr_Start, PageAddr_End, out RetData));
                retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Reads the Signature of the Card
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data,Byte data</returns>
        public Ntagi2cData UltralightReadSignature(Ntagi2cData sendData)
        {
			
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
            try
            {
                // Relative address 0 is fixed, and the map is not read.
                byte RelativeAddress = 0x00;
                byte[] SignatureData = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mful.ReadSign(RelativeAddress, out SignatureData));

                // Data is always added, null when no signature came back. The same rule holds for
                // the other signature and TT status readers.
                if (SignatureData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { SignatureData.Clone(), typeof(byte[]) });
                }
                else
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { null, typeof(byte[]) });
                }
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This method read Tag Tampering status for the requested block.
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data, Int data</returns>
        public Ntagi2cData NTAG213TTReadTTStatus(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            try
            {
                byte RelativeAddress = 0x00;
                byte[] SignatureData = null;

                // This follows the signature flow: relative address 0, with the result under
                // "Data", null when none came back.
                retValue = CheckSuccess(CommObjects.Instance.m_mful.ReadTTStatus(RelativeAddress, out SignatureData));

                if (SignatureData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { SignatureData.Clone(), typeof(byte[]) });
                }
                else
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { null, typeof(byte[]) });
                }
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Verifies the Signature of the Card.
		/// </summary>
		/// <param name="sendData">
		/// <word>UID, Signature, PublicKey and CurveName</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data,Byte data</returns>
		/// 
        public Ntagi2cData UltralightVerifySignature(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            // These reads sit outside any try. A missing key or a wrong boxed type throws to the
            // caller instead of becoming Status -1, and the same holds for failures while locating
            // or starting the verifier below.
            byte[] UID = (byte[])sendData.ArgumentMap["UID"][0];
            byte[] Signature = (byte[])sendData.ArgumentMap["Signature"][0];
            byte[] PublicKey = (byte[])sendData.ArgumentMap["PublicKey"][0];
            string CurveName = (string)sendData.ArgumentMap["CurveName"][0];

            // CurveName becomes the last token of a command line, so only letters, digits, '_' and
            // '-' are accepted. A space or a quote would otherwise add arguments or split one. The
            // empty string passes, and so does null, which string concatenation then appends as
            // nothing.
            if (CurveName != null && !Regex.IsMatch(CurveName, @"^[A-Za-z0-9_\-]*$"))
            {
                retValue.Status = -1;
                retValue.ErrorMessage = "Invalid curve name";
                retValue.ProcessingTime = "";
                return retValue;
            }

            // The verifier receives text on its command line, not bytes, so each array is turned
            // into a string first.
            string strUid = HexStringConverter.ByteArrayToString2(UID, MaskType.Unsecure);
            string strSignature = HexStringConverter.ByteArrayToString2(Signature, MaskType.Unsecure);
            string pubKey = HexStringConverter.ByteArrayToString2(PublicKey, MaskType.Unsecure);
            string retString;

            string codeBaseDirectory;
			string appDirectory;
			
			codeBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
			appDirectory = codeBaseDirectory.Remove(0,Constants.CODE_BASE_PREFIX_LENGTH);
			
			string libraryPath = appDirectory + @"\libeay32.dll";
            // The verifier is run only when libeay32.dll sits in the same folder. The DLL is
            // checked first and has its own error text.
            if (File.Exists(libraryPath))
			{
				string verifierPath = appDirectory + @"\verify_ecdsa_cli.exe";
	            if (File.Exists(verifierPath))
	            {
	                // Start the child process.
	                var cmd = new ProcessStartInfo();
	                cmd.FileName = verifierPath;
	                cmd.UseShellExecute = false;
	                cmd.RedirectStandardOutput = true;
	                cmd.CreateNoWindow = true;
	                cmd.UseShellExecute = false;
	                // Argument order is UID, UID length in bytes, signature, public key, curve.
	                // The length assumes two characters per byte: a 7-byte UID gives 14 characters
	                // and the value 7.
	                cmd.Arguments = strUid + " " + (strUid.Length / 2).ToString() + " " + strSignature + " " + pubKey + " " + CurveName;
	                using (var p = Process.Start(cmd))
	                {
	                    // The exit code is not used. The outcome is taken only from the text the
	                    // process writes to standard output.
	                    p.WaitForExit();
	                    using (var outputStream = p.StandardOutput)
	                    {
	                        retString = outputStream.ReadToEnd();
	
	                        // Any output containing the lowercase word "success" counts as a pass.
	                        // The match is case-sensitive and may sit anywhere in the text. A pass
	                        // sets Status 0 and the message "PASS".
	                        if (retString.Contains("success"))
	                        {
	                            retValue.Status = 0;
	                            retValue.ErrorMessage = "PASS";
	                        }
	                        else
	                        {
	                            retValue.Status = -1;
	                            retValue.ErrorMessage = "Verify Signature Failed";
	                            retValue.ProcessingTime = "";
	                        }
	                    }
	                }
	            }
			}
			else
			{
				retValue.Status = -1;
				retValue.ErrorMessage = "libeay32.dll not found";
				retValue.ProcessingTime = "";
			}
            return retValue;
        }
		/// <summary>
		/// This Method Writes Signature in to the Card
		/// </summary>
		/// <param name="sendData">
		/// <word>RelativeAddress and SignatureData</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data </returns>
        public Ntagi2cData UltralightWriteSignature(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
            // The Ultralight C transaction marker is set to UNKNOWN before the NTAG I2C signature
            // write. UltralightLockSignature does the same.
            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte RelativeAddress = (byte)sendData.ArgumentMap["RelativeAddress"][0];
                byte[] SignatureData = (byte[])sendData.ArgumentMap["SignatureData"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_ntagi2c.WriteSign(RelativeAddress, SignatureData));
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }
		/// <summary>
		/// This Method locks the Signature of the Card based on the requested Status.
		/// </summary>
		/// <param name="sendData">
		/// <word>LockStatus</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data</returns>
        public Ntagi2cData UltralightLockSignature(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte LockStatus = (byte)sendData.ArgumentMap["LockStatus"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_ntagi2c.LockSign(LockStatus));
            }
            catch (Ntagi2cException Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Authenticates the ISO Interface of the NTAG 413 DNA.
		/// </summary>
		/// <param name="sendData">
		/// <word>FirstAuthentication, DivOption, UseSWKeystore, CardKeyNo, KeyNo, KeyVersion, DivInput, PcdCaps, SWKey and KeyType</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns ProcessingTime and Status</returns>
        public Ntagi2cData NTAG413DNAEV2First_OR_NonFirstAuthenticate(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            try
            {
                byte FirstAuthentication = (byte)sendData.ArgumentMap["FirstAuthentication"][0];
                ushort DivOption = (ushort)sendData.ArgumentMap["DivOption"][0];
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                int KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                int KeyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] DivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                byte[] PcdCaps = (byte[])sendData.ArgumentMap["PcdCaps"][0];
                string KeyType = (string)sendData.ArgumentMap["KeyType"][0];

                if (UseSWKeyStore)
                {
                    byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    // The software key is loaded into entry KeyNo before authenticating.
                    // FormatSetKey picks the keystore type from the KeyType text and throws for
                    // unknown text.
                    retValue = FormatSetKey(retValue, SWKey, KeyVersion, KeyNo, KeyType);
                }

                byte[] PcdCapsOut = null;
                byte[] PdCapsOut = null;

                // Only the value 1 counts as first authentication; any other byte selects the
                // non-first variant. The marker is set before the call and stays set after a
                // success.
                if(FirstAuthentication == 1)
                {
                    CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_413;
                }
                else
                {
                    CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_413;
                }
				
                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.AuthenticateEv2(FirstAuthentication, 
                                                                                                DivOption, 
                                                                                                (ushort)KeyNo, 
                                                                                                (ushort)KeyVersion, 
                                                                                                CardKeyNo, 
                                                                                                DivInput, 
                                                                                                PcdCaps, 
                                                                                                out PcdCapsOut, 
                                                                                                out PdCapsOut));

                // The capability outputs are stored as returned, without copying, and may be null.
                retValue.ArgumentMap.Add("PcdCapsOut", new List<object> { PcdCapsOut, typeof(byte[]) });
                retValue.ArgumentMap.Add("PdCapsOut", new List<object> { PdCapsOut, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                // On a library failure the NTAG marker goes back to SL1_DECR and the NTAG 413 log
                // flags are reset. The general catch below resets neither, and ProcessingTime here
                // keeps the value from the last step that returned.
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                Reset_NTAG_Current_Transaction();
                Reset_NTAG_Log_vars();
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }
		
		/// <summary>
		/// This Method Reads the Version Info on the NTAG 413 DNA card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData NTAG413DNAGetVersion(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            // NTAG 413 commands other than authentication and SetConfiguration set the NTAG marker
            // to SL1_DECR before running.
            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                byte[] VersionInfo = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.GetVersion(out VersionInfo));

                retValue.ArgumentMap.Add("VersionInfo", new List<object> { VersionInfo, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                // This catch does not clear ProcessingTime, so a library failure keeps whatever
                // retValue held before the throw. The NTAG 413 and 424 methods that store results
                // without Clone use the same catch.
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Changes the Key of the NTAG 413 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>DivOption, UseSWKeystoreOld, UseSWKeystoreNew, CardKeyNo, KeyNoOld, KeyVersionOld, KeyNoNew, KeyVersionNew, DivInput, SWKeyOld, SWKeyNew, KeyTypeOld, KeyTypeNew</word>
		/// </param>
        public Ntagi2cData NTAG413DNAChangeKey(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                ushort DivOption = (ushort)sendData.ArgumentMap["DivOption"][0];
                bool UseSWKeyStoreOld = (bool)sendData.ArgumentMap["UseSWKeyStoreOld"][0];
                bool UseSWKeyStoreNew = (bool)sendData.ArgumentMap["UseSWKeyStoreNew"][0];
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                int KeyNoOld = (byte)sendData.ArgumentMap["KeyNoOld"][0];
                int KeyVersionOld = (byte)sendData.ArgumentMap["KeyVersionOld"][0];
                int KeyNoNew = (byte)sendData.ArgumentMap["KeyNoNew"][0];
                int KeyVersionNew = (byte)sendData.ArgumentMap["KeyVersionNew"][0];
                byte[] DivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string KeyTypeOld = (string)sendData.ArgumentMap["KeyTypeOld"][0];
                string KeyTypeNew = (string)sendData.ArgumentMap["KeyTypeNew"][0];

                // Old and new keys are loaded into their own keystore entries before ChangeKey. If
                // KeyNoOld equals KeyNoNew, the second load replaces the first, so the entry ends
                // up holding the new key and type.
                if (UseSWKeyStoreOld)
                {
                    byte[] SWKeyOld = (byte[])sendData.ArgumentMap["SWKeyOld"][0];
                    retValue = FormatSetKey(retValue, SWKeyOld, KeyVersionOld, KeyNoOld, KeyTypeOld);
                }

                if (UseSWKeyStoreNew)
                {
                    byte[] SWKeyNew = (byte[])sendData.ArgumentMap["SWKeyNew"][0];
                    retValue = FormatSetKey(retValue, SWKeyNew, KeyVersionNew, KeyNoNew, KeyTypeNew);
                }

                // Key numbers and versions were read as bytes, so the ushort casts only widen and
                // the values stay within 0 to 255.
                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.ChangeKey(DivOption, (ushort)KeyNoOld, (ushort)KeyVersionOld,
                    (ushort)KeyNoNew, (ushort)KeyVersionNew, CardKeyNo, DivInput));
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Reads the Signature of the NTAG 413 DNA card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData NTAG413DNAReadSignature(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                byte RelativeAddress = 0x00;
                byte[] SignatureData = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.ReadSign(RelativeAddress, out SignatureData));

                if (SignatureData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { SignatureData.Clone(), typeof(byte[]) });
                }
                else
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { null, typeof(byte[]) });
                }
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Gets the Key Version of the NTAG 413 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>KeyNo</word>
		/// </param>
        public Ntagi2cData NTAG413DNAGetKeyVersion(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                byte KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte KeySetNo = (byte)sendData.ArgumentMap["KeySetNo"][0];

                byte[] Value = null;
                
                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.GetKeyVersion(KeyNo, KeySetNo, out Value));

                // Value is stored without copying, so the map holds the array the library
                // returned, or null.
                retValue.ArgumentMap.Add("Value", new List<object> { Value, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Selects a Specific File on the NTAG 413 card
		/// </summary>
		/// <param name="sendData">
		/// <word>Option, Selector, FID, DFName, DFNameLength</word>
		/// </param>
        public Ntagi2cData NTAG413DNAISOSelect(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                byte Option = (byte)sendData.ArgumentMap["Option"][0];
                byte Selector = (byte)sendData.ArgumentMap["Selector"][0];
                byte[] FID = (byte[])sendData.ArgumentMap["FID"][0];
                byte[] DFName = (byte[])sendData.ArgumentMap["DFName"][0];
                byte DFNameLength = (byte)sendData.ArgumentMap["DFNameLength"][0];

                byte[] FCI = null;

                // Array.Reverse works in place on the caller's array, so FID inside sendData is
                // reversed too. For example {0x01, 0x02} goes out as {0x02, 0x01}, and passing the
                // same map a second time sends the original order.
                Array.Reverse(FID);

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.IsoSelectFile(Option, Selector, FID, DFName, (byte)0, out FCI));

                retValue.ArgumentMap.Add("FCI", new List<object> { FCI, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Reads the Binary Data of the NTAG 413 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>Offset, Option, sFID and BytestoRead</word>
		/// </param>
        public Ntagi2cData NTAG413DNAISOReadBinary(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                // Offset and BytestoRead are single bytes, so both lie within 0 to 255. Option
                // must be boxed as a ushort.
                byte Offset = (byte)sendData.ArgumentMap["Offset"][0];
                ushort Option = (ushort)sendData.ArgumentMap["Option"][0];
                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                byte BytestoRead = (byte)sendData.ArgumentMap["BytestoRead"][0];
                
                byte[] DataBuffer = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.IsoReadBinary(Option, Offset,
                    sFID, BytestoRead, out DataBuffer));

                retValue.ArgumentMap.Add("DataBuffer", new List<object> { DataBuffer, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Updates the Binary Data of the NTAG 413 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>Offset, sFID and UpdateData</word>
		/// </param>
        public Ntagi2cData NTAG413DNAISOUpdateBinary(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                byte Offset = (byte)sendData.ArgumentMap["Offset"][0];
                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                byte[] UpdateData = (byte[])sendData.ArgumentMap["UpdateData"][0];
                
                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.IsoUpdateBinary(Offset, sFID, UpdateData));
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Reads the Raw Data of the NTAG 413 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>CommMode, FileID, ISOOpt, Offset and Length</word>
		/// </param>
        public Ntagi2cData NTAG413DNAReadData(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                byte CommMode = (byte)sendData.ArgumentMap["CommMode"][0];
                byte FileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte ISOOpt = (byte)sendData.ArgumentMap["ISOOpt"][0];
                // Offset and Length are byte arrays passed as given. Their size and byte order are
                // whatever the caller built.
                byte[] Offset = (byte[])sendData.ArgumentMap["Offset"][0];
                byte[] Length = (byte[])sendData.ArgumentMap["Length"][0];

                byte[] RxData = null;
                
                // The library takes ISOOpt before FileID, the reverse of the order in which they
                // are read from the map.
                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.ReadData(CommMode, ISOOpt, FileID, Offset, Length, out RxData));

                retValue.ArgumentMap.Add("RxData", new List<object> { RxData, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Writes the Raw Data of the NTAG 413 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>CommMode, FileID, ISOOpt, Offset, Length and WriteDataBytes</word>
		/// </param>
        public Ntagi2cData NTAG413DNAWriteData(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                byte CommMode = (byte)sendData.ArgumentMap["CommMode"][0];
                byte FileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte ISOOpt = (byte)sendData.ArgumentMap["ISOOpt"][0];
                byte[] Offset = (byte[])sendData.ArgumentMap["Offset"][0];
                byte[] Length = (byte[])sendData.ArgumentMap["Length"][0];
                byte[] Data = (byte[])sendData.ArgumentMap["WriteDataBytes"][0];
                
                // In this call Data comes before Length.
                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.WriteData(CommMode, ISOOpt, FileID, Offset, Data, Length));
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Gets the File Settings of the NTAG 413 card
		/// </summary>
		/// <param name="sendData">
		/// <word>FileID</word>
		/// </param>
        public Ntagi2cData NTAG413DNAGetFileSettings(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                byte FileID = (byte)sendData.ArgumentMap["FileID"][0];

                byte[] FileSettings = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.GetFileSettings(FileID, out FileSettings));

                retValue.ArgumentMap.Add("FileSettings", new List<object> { FileSettings, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Changes the File Settings of the NTAG 413 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>Option, FileID, FileOption, AccessBytes and all Mirroring params</word>
		/// </param>
        public Ntagi2cData NTAG413DNAChangeFileSettings(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                byte Option = (byte)sendData.ArgumentMap["Option"][0];
                byte FileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte FileOption = (byte)sendData.ArgumentMap["FileOption"][0];
                byte[] AccessBytes = (byte[])sendData.ArgumentMap["AccessBytes"][0];
                byte SDMOptions;
                byte[] SDMAccessBytes = null;
                byte[] VCUIDOffset = null;
                byte[] SDMReadCtrOffset = null;
                byte[] SDMMACInputOffset = null;
                byte[] SDMMACOffset = null;
                byte[] XX = null;

                // Bit 0x40 of FileOption selects the SDM variant. Only then are SDMOptions,
                // SDMAccessBytes and the offsets read, so a caller without that bit need not
                // supply them. FileOption 0x40 takes this branch and 0x00 the plain one.
                if((FileOption & 0x40) == 0x40)
                {
                    SDMOptions = (byte)sendData.ArgumentMap["SDMOptions"][0];
                    SDMAccessBytes = (byte[])sendData.ArgumentMap["SDMAccessBytes"][0];
                    // SDMAccessBytes needs at least two bytes, because index 1 is examined.
                    // Remove(1) keeps the first character of its string form, so with the
                    // two-digit hex form "EF" the result here is "E".
                    string strSDMAccessBytes = HexStringConverter.ByteToString2(SDMAccessBytes[1], MaskType.Unsecure);
                    strSDMAccessBytes = strSDMAccessBytes.Remove(1);

                    // Each optional offset is read only when its condition holds, and null is
                    // passed otherwise, so the map need not contain that key. Bit 0x80 of
                    // SDMOptions together with "E" requires VCUIDOffset. Bit 0x40 together with
                    // "E" requires SDMReadCtrOffset.
                    if (((SDMOptions & 0x80) == 0x80) && (strSDMAccessBytes == "E"))
                    {
                        VCUIDOffset = (byte[])sendData.ArgumentMap["VCUIDOffset"][0];
                    }

                    if (((SDMOptions & 0x40) == 0x40) && (strSDMAccessBytes == "E"))
                    {
                        SDMReadCtrOffset = (byte[])sendData.ArgumentMap["SDMReadCtrOffset"][0];
                    }

                    // Substring(1) keeps the second character, which is "F" for the same "EF".
                    // That value skips both MAC offsets. Any other second character makes
                    // SDMMACInputOffset and SDMMACOffset required.
                    strSDMAccessBytes = HexStringConverter.ByteToString2(SDMAccessBytes[1], MaskType.Unsecure);
                    strSDMAccessBytes = strSDMAccessBytes.Substring(1);

                    if (strSDMAccessBytes != "F")
                    {
                        SDMMACInputOffset = (byte[])sendData.ArgumentMap["SDMMACInputOffset"][0];
                        SDMMACOffset = (byte[])sendData.ArgumentMap["SDMMACOffset"][0];
                    }

                    retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.ChangeFileSettingsSDM(Option, FileID, 
                        FileOption, AccessBytes, SDMOptions, SDMAccessBytes, VCUIDOffset, SDMReadCtrOffset, 
                        SDMMACInputOffset, SDMMACOffset));
                }
                else
                {
                    XX = HexStringConverter.StringToByteArray("", MaskType.Unsecure);

                    retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.ChangeFileSettings(Option, FileID, FileOption, AccessBytes, (byte)0, XX));
                }
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Gets the File Counters of the NTAG 413 card
		/// </summary>
		/// <param name="sendData">
		/// <word>Option and FileID</word>
		/// </param>
        public Ntagi2cData NTAG413DNAGetFileCounters(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                byte Option = (byte)sendData.ArgumentMap["Option"][0];
                byte FileID = (byte)sendData.ArgumentMap["FileID"][0];

                byte[] FileCounter = null;

                // The NTAG 413 path uses GetFileCountersSDM, while the NTAG 424 path calls
                // GetFileCounters with the same Option and FileID.
                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.GetFileCountersSDM(Option, FileID, out FileCounter));

                retValue.ArgumentMap.Add("FileCounter", new List<object> { FileCounter, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Sets the Configuration of the NTAG 413 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>Option and Data</word>
		/// </param>
        public Ntagi2cData NTAG413DNASetConfiguration(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            // SetConfiguration sets the NTAG marker to SETCONFIG before the call, on both card
            // types.
            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SETCONFIG;

            try
            {
                byte Option = (byte)sendData.ArgumentMap["Option"][0];
                byte[] Data = (byte[])sendData.ArgumentMap["Data"][0];
                
                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.SetConfiguration(Option, Data));
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                // Only a library failure resets the marker to SL1_DECR. A general exception leaves
                // SETCONFIG set, and a success keeps it too.
                Reset_NTAG_Current_Transaction();
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Calculates MAC SDM of the NTAG 413 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>UseSWKeyStore, SDMOption, SDMFileReadKeyNum, SDMFileReadKeyVersion, UID, SDMReadCtr, CMACInputData, CMACInputDataLength and SWKey</word>
		/// </param>
        public Ntagi2cData NTAG413DNACalculateMACSDM(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte SDMOption = (byte)sendData.ArgumentMap["SDMOption"][0];
                int SDMFileReadKeyNum = (byte)sendData.ArgumentMap["SDMFileReadKeyNum"][0];
                int SDMFileReadKeyVersion = (byte)sendData.ArgumentMap["SDMFileReadKeyVersion"][0];
                byte[] UID = (byte[])sendData.ArgumentMap["UID"][0];
                byte[] SDMReadCtr = (byte[])sendData.ArgumentMap["SDMReadCtr"][0];
                byte[] CMACInputData = (byte[])sendData.ArgumentMap["CMACInputData"][0];
                ushort CMACInputDataLength = (ushort)sendData.ArgumentMap["CMACInputDataLength"][0];

                byte[] Data = null;

                if (SDMReadCtr != null)
                {
                    // The read counter is reversed in place, so the caller's array changes too:
                    // {0x01, 0x00, 0x00} goes out as {0x00, 0x00, 0x01}. A null counter is passed
                    // on as null.
                    Array.Reverse(SDMReadCtr);
                }

                if (UseSWKeyStore)
                {
                    byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    // The SDM file read key is always loaded as AES 128.
                    retValue = FormatSetKey(retValue, SWKey, SDMFileReadKeyVersion, SDMFileReadKeyNum, "AES 128");
                }
                
                retValue = CheckSuccess(CommObjects.Instance.m_mfntag413DNA.CalculateMACSDM((ushort)0xFFFF, SDMOption, (ushort)SDMFileReadKeyNum, (ushort)SDMFileReadKeyVersion, null, UID, SDMReadCtr, CMACInputData, CMACInputDataLength, out Data));

                retValue.ArgumentMap.Add("Data", new List<object> { Data.Clone(), typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Authenticates the ISO Interface of the NTAG 424 DNA.
		/// </summary>
		/// <param name="sendData">
		/// <word>FirstAuthentication, DivOption, UseSWKeystore, CardKeyNo, KeyNo, KeyVersion, DivInput, PcdCaps, SWKey and KeyType</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns ProcessingTime and Status</returns>
        public Ntagi2cData NTAG424DNAEV2First_OR_NonFirstAuthenticate(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            try
            {
                byte FirstAuthentication = (byte)sendData.ArgumentMap["FirstAuthentication"][0];
                ushort DivOption = (ushort)sendData.ArgumentMap["DivOption"][0];
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                int KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                int KeyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] DivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                byte[] PcdCaps = (byte[])sendData.ArgumentMap["PcdCaps"][0];
                string KeyType = (string)sendData.ArgumentMap["KeyType"][0];

                if (UseSWKeyStore)
                {
                    byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    retValue = FormatSetKey(retValue, SWKey, KeyVersion, KeyNo, KeyType);
                }

                byte[] PcdCapsOut = null;
                byte[] PdCapsOut = null;

                // Same flow as the NTAG 413 authentication, with the 424 transaction markers and
                // library object.
                if (FirstAuthentication == 1)
                {
                    CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_424;
                }
                else
                {
                    CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_424;
                }

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.AuthenticateEv2(FirstAuthentication, DivOption, (ushort)KeyNo, 
                                                                                                (ushort)KeyVersion, CardKeyNo, DivInput, 
                                                                                                PcdCaps, out PcdCapsOut, out PdCapsOut));

                retValue.ArgumentMap.Add("PcdCapsOut", new List<object> { PcdCapsOut, typeof(byte[]) });
                retValue.ArgumentMap.Add("PdCapsOut", new List<object> { PdCapsOut, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                // A library failure resets the same marker and NTAG 413 log flags as the 413
                // authentication does.
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                Reset_NTAG_Current_Transaction();
                Reset_NTAG_Log_vars();
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Gets the Version of NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData NTAG424DNAGetVersion(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            // NTAG 424 commands other than authentication, SetConfiguration, GetTTStatus and the
            // SDM calculations and decryptions set the DES marker to UNKNOWN. The NTAG marker is
            // left unchanged.
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte[] VersionInfo = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.GetVersion(out VersionInfo));

                retValue.ArgumentMap.Add("VersionInfo", new List<object> { VersionInfo, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Changes the Key of the NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>DivOption, UseSWKeystoreOld, UseSWKeystoreNew, CardKeyNo, KeyNoOld, KeyVersionOld, KeyNoNew, KeyVersionNew, DivInput, SWKeyOld, SWKeyNew, KeyTypeOld, KeyTypeNew</word>
		/// </param>
        public Ntagi2cData NTAG424DNAChangeKey(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                ushort DivOption = (ushort)sendData.ArgumentMap["DivOption"][0];
                bool UseSWKeyStoreOld = (bool)sendData.ArgumentMap["UseSWKeyStoreOld"][0];
                bool UseSWKeyStoreNew = (bool)sendData.ArgumentMap["UseSWKeyStoreNew"][0];
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                int KeyNoOld = (byte)sendData.ArgumentMap["KeyNoOld"][0];
                int KeyVersionOld = (byte)sendData.ArgumentMap["KeyVersionOld"][0];
                int KeyNoNew = (byte)sendData.ArgumentMap["KeyNoNew"][0];
                int KeyVersionNew = (byte)sendData.ArgumentMap["KeyVersionNew"][0];
                byte[] DivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string KeyTypeOld = (string)sendData.ArgumentMap["KeyTypeOld"][0];
                string KeyTypeNew = (string)sendData.ArgumentMap["KeyTypeNew"][0];

                // Same rule as the NTAG 413 change: equal old and new key numbers leave only the
                // new key in the entry.
                if (UseSWKeyStoreOld)
                {
                    byte[] SWKeyOld = (byte[])sendData.ArgumentMap["SWKeyOld"][0];
                    retValue = FormatSetKey(retValue, SWKeyOld, KeyVersionOld, KeyNoOld, KeyTypeOld);
                }

                if (UseSWKeyStoreNew)
                {
                    byte[] SWKeyNew = (byte[])sendData.ArgumentMap["SWKeyNew"][0];
                    retValue = FormatSetKey(retValue, SWKeyNew, KeyVersionNew, KeyNoNew, KeyTypeNew);
                }

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.ChangeKey(DivOption, (ushort)KeyNoOld, (ushort)KeyVersionOld,
                    (ushort)KeyNoNew, (ushort)KeyVersionNew, CardKeyNo, DivInput));
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Reads the Signature of the NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData NTAG424DNAReadSignature(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte RelativeAddress = 0x00;
                byte[] SignatureData = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.ReadSign(RelativeAddress, out SignatureData));

                if (SignatureData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { SignatureData.Clone(), typeof(byte[]) });
                }
                else
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { null, typeof(byte[]) });
                }
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Gets the Key Version of the NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>KeyNo and KeySetNo</word>
		/// </param>
        public Ntagi2cData NTAG424DNAGetKeyVersion(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte KeySetNo = (byte)sendData.ArgumentMap["KeySetNo"][0];

                byte[] Value = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.GetKeyVersion(KeyNo, KeySetNo, out Value));

                retValue.ArgumentMap.Add("Value", new List<object> { Value, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Gets the Card UID of the NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData NTAG424DNAGetCardUID(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte[] CardUID = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.GetCardUID(out CardUID));

                retValue.ArgumentMap.Add("CardUID", new List<object> { CardUID, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Selects a Specific File on the NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>Option, Selector, FID and DFName</word>
		/// </param>
        public Ntagi2cData NTAG424DNAISOSelect(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte Option = (byte)sendData.ArgumentMap["Option"][0];
                byte Selector = (byte)sendData.ArgumentMap["Selector"][0];
                byte[] FID = (byte[])sendData.ArgumentMap["FID"][0];
                byte[] DFName = (byte[])sendData.ArgumentMap["DFName"][0];
                byte DFNameLength = (byte)sendData.ArgumentMap["DFNameLength"][0];

                byte[] FCI = null;

                // As in the NTAG 413 select, FID is reversed in place in the caller's array.
                // Reusing the map flips it back.
                Array.Reverse(FID);

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.IsoSelectFile(Option, Selector, FID, DFName, (byte)0, out FCI));
            
                retValue.ArgumentMap.Add("FCI", new List<object> { FCI, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Reads the Binary Data of the NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>Offset, Option, sFID and BytestoRead</word>
		/// </param>
        public Ntagi2cData NTAG424DNAISOReadBinary(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte Offset = (byte)sendData.ArgumentMap["Offset"][0];
                ushort Option = (ushort)sendData.ArgumentMap["Option"][0];
                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                byte BytestoRead = (byte)sendData.ArgumentMap["BytestoRead"][0];

                byte[] DataBuffer = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.IsoReadBinary(Option, Offset, 
                                                                                            sFID, BytestoRead, out DataBuffer));

                retValue.ArgumentMap.Add("DataBuffer", new List<object> { DataBuffer, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Updates the Binary Data of the NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>Offset, sFID and UpdateData</word>
		/// </param>
        public Ntagi2cData NTAG424DNAISOUpdateBinary(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte Offset = (byte)sendData.ArgumentMap["Offset"][0];
                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                byte[] UpdateData = (byte[])sendData.ArgumentMap["UpdateData"][0];

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.IsoUpdateBinary(Offset, sFID, UpdateData));
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Reads the Raw Data of NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>CommMode, FileID, ISOOpt, Offset and Length</word>
		/// </param>
        public Ntagi2cData NTAG424DNAReadData(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte CommMode = (byte)sendData.ArgumentMap["CommMode"][0];
                byte FileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte ISOOpt = (byte)sendData.ArgumentMap["ISOOpt"][0];
                byte[] Offset = (byte[])sendData.ArgumentMap["Offset"][0];
                byte[] Length = (byte[])sendData.ArgumentMap["Length"][0];

                byte[] RxData = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.ReadData(CommMode, ISOOpt, FileID, Offset, Length, out RxData));

                retValue.ArgumentMap.Add("RxData", new List<object> { RxData, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Writes the Raw Data of NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>CommMode, FileID, ISOOpt, Offset, Length and WriteDataBytes</word>
		/// </param>
        public Ntagi2cData NTAG424DNAWriteData(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte CommMode = (byte)sendData.ArgumentMap["CommMode"][0];
                byte FileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte ISOOpt = (byte)sendData.ArgumentMap["ISOOpt"][0];
                byte[] Offset = (byte[])sendData.ArgumentMap["Offset"][0];
                byte[] Length = (byte[])sendData.ArgumentMap["Length"][0];
                byte[] Data = (byte[])sendData.ArgumentMap["WriteDataBytes"][0];

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.WriteData(CommMode, ISOOpt, FileID, 
                    Offset, Data, Length));
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Gets the File Settings of NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>FileID</word>
		/// </param>
        public Ntagi2cData NTAG424DNAGetFileSettings(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte FileID = (byte)sendData.ArgumentMap["FileID"][0];

                byte[] FileSettings = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.GetFileSettings(FileID, out FileSettings));

                retValue.ArgumentMap.Add("FileSettings", new List<object> { FileSettings, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Changes the File Settings of the NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>Option, FileID, FileOption, AccessBytes and all Mirroring params</word>
		/// </param>
        public Ntagi2cData NTAG424DNAChangeFileSettings(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte Option = (byte)sendData.ArgumentMap["Option"][0];
                byte FileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte FileOption = (byte)sendData.ArgumentMap["FileOption"][0];
                byte[] AccessBytes = (byte[])sendData.ArgumentMap["AccessBytes"][0];
                byte SDMOptions;
                byte[] SDMAccessBytes = null;
                byte[] PermStatusOffset = null;
                byte[] VCUIDOffset = null;
                byte[] SDMReadCtrOffset = null;
                byte[] SDMMACInputOffset = null;
                byte[] EncryptedPICCDataOffset = null;
                byte[] SDMMACOffset = null;
                byte[] SDMENCOffset = null;
                byte[] SDMENCLength = null;
                byte[] SDMReadCtrLimit = null;
                byte[] XX = null;

                // This uses the same SDM selection as the NTAG 413 version, with more optional
                // fields. Worked case: SDMOptions 0xC1 with SDMAccessBytes[1] in string form "EF"
                // needs only VCUIDOffset and SDMReadCtrOffset.
                if ((FileOption & 0x40) == 0x40)
                {
                    SDMOptions = (byte)sendData.ArgumentMap["SDMOptions"][0];
                    SDMAccessBytes = (byte[])sendData.ArgumentMap["SDMAccessBytes"][0];

                    string strSDMAccessBytes = HexStringConverter.ByteToString2(SDMAccessBytes[1], MaskType.Unsecure);
                    strSDMAccessBytes = strSDMAccessBytes.Remove(1);

                    if (((SDMOptions & 0x80) == 0x80) && (strSDMAccessBytes == "E"))
                    {
                        VCUIDOffset = (byte[])sendData.ArgumentMap["VCUIDOffset"][0];
                    }

                    // A first character other than "E" or "F" requires EncryptedPICCDataOffset. In
                    // that case the separate UID and counter offsets above are not read.
                    if ((strSDMAccessBytes != "E") && (strSDMAccessBytes != "F"))
                    {
                        EncryptedPICCDataOffset = (byte[])sendData.ArgumentMap["EncryptedPICCDataOffset"][0];
                    }
                    
                    if (((SDMOptions & 0x40) == 0x40) && (strSDMAccessBytes == "E"))
                    {
                        SDMReadCtrOffset = (byte[])sendData.ArgumentMap["SDMReadCtrOffset"][0];
                    }

                    // Bit 0x20 requires SDMReadCtrLimit whatever the access characters are.
                    if ((SDMOptions & 0x20) == 0x20)
                    {
                        SDMReadCtrLimit = (byte[])sendData.ArgumentMap["SDMReadCtrLimit"][0];
                    }

                    strSDMAccessBytes = HexStringConverter.ByteToString2(SDMAccessBytes[1], MaskType.Unsecure);
                    strSDMAccessBytes = strSDMAccessBytes.Substring(1);

                    if (strSDMAccessBytes != "F")
                    {
                        SDMMACInputOffset = (byte[])sendData.ArgumentMap["SDMMACInputOffset"][0];
                        SDMMACOffset = (byte[])sendData.ArgumentMap["SDMMACOffset"][0];

                        // SDMENCOffset and SDMENCLength are read only when bit 0x10 is set and the
                        // second character is not "F".
                        if((SDMOptions & 0x10) == 0x10)
                        {
                            SDMENCOffset = (byte[])sendData.ArgumentMap["SDMENCOffset"][0];
                            SDMENCLength = (byte[])sendData.ArgumentMap["SDMENCLength"][0];
                        }
                    }

                    // Bit 0x08 requires PermStatusOffset on its own, independent of the access
                    // characters.
                    if ((SDMOptions & 0x08) == 0x08)
                    {
                        PermStatusOffset = (byte[])sendData.ArgumentMap["PermStatusOffset"][0];
                    }

                    // The 424 overload takes the offsets in this order: VCUID, read counter,
                    // encrypted PICC data, permission status, MAC input, ENC offset, ENC length,
                    // MAC, counter limit. Fields not read above go in as null.
                    retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.ChangeFileSettingsSDM(Option, FileID, 
                        FileOption, AccessBytes, SDMOptions, SDMAccessBytes, VCUIDOffset, SDMReadCtrOffset, EncryptedPICCDataOffset, 
                        PermStatusOffset, SDMMACInputOffset, SDMENCOffset, SDMENCLength, SDMMACOffset, SDMReadCtrLimit));
                }
                else
                {
                    XX = HexStringConverter.StringToByteArray("", MaskType.Unsecure);

                    retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.ChangeFileSettings(Option, FileID, 
                        FileOption, AccessBytes, (byte)0, XX));
                }
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Gets the File Counters of the NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>Option and FileID</word>
		/// </param>
        public Ntagi2cData NTAG424DNAGetFileCounters(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte Option = (byte)sendData.ArgumentMap["Option"][0];
                byte FileID = (byte)sendData.ArgumentMap["FileID"][0];

                byte[] FileCounter = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.GetFileCounters(Option, FileID, out FileCounter));

                retValue.ArgumentMap.Add("FileCounter", new List<object> { FileCounter, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Sets the Configuration of NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>Option and Data</word>
		/// </param>
        public Ntagi2cData NTAG424DNASetConfiguration(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SETCONFIG;

            try
            {
                byte Option = (byte)sendData.ArgumentMap["Option"][0];
                byte[] Data = (byte[])sendData.ArgumentMap["Data"][0];

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.SetConfiguration(Option, Data));
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                // Same rule as the NTAG 413 SetConfiguration: only a library failure resets the
                // marker.
                Reset_NTAG_Current_Transaction();
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Gets the TT Status of the NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData NTAG424DNAGetTTStatus(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            // This read sets the NTAG marker to SL1_DECR, unlike the other NTAG 424 reads, which
            // reset the DES marker.
            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                byte[] TTStatus = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.GetTagTamperStatus(out TTStatus));

                retValue.ArgumentMap.Add("TTStatus", new List<object> { TTStatus, typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Calculates MAC SDM of NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>UseSWKeyStore, AuthMode, SDMOption, SDMFileReadKeyNum, SDMFileReadKeyVersion, UID, SDMReadCtr, CMACInputData, CMACInputDataLength and SWKey</word>
		/// </param>
        public Ntagi2cData NTAG424DNACalculateMACSDM(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                ushort AuthMode = (ushort)sendData.ArgumentMap["AuthMode"][0];
                byte SDMOption = (byte)sendData.ArgumentMap["SDMOption"][0];
                int SDMFileReadKeyNum = (byte)sendData.ArgumentMap["SDMFileReadKeyNum"][0];
                int SDMFileReadKeyVersion = (byte)sendData.ArgumentMap["SDMFileReadKeyVersion"][0];
                int SDMFileReadRamKeyNum;
                int SDMFileReadRamKeyVersion;
                byte[] UID = (byte[])sendData.ArgumentMap["UID"][0];
                // Unlike the NTAG 413 version, SDMReadCtr is passed in the order received and is
                // never reversed.
                byte[] SDMReadCtr = (byte[])sendData.ArgumentMap["SDMReadCtr"][0];
                byte[] CMACInputData = (byte[])sendData.ArgumentMap["CMACInputData"][0];
                ushort CMACInputDataLength = (ushort)sendData.ArgumentMap["CMACInputDataLength"][0];

                byte[] Data = null;

                // SetConfig with id 0xA4 and the caller's AuthMode runs before any key is loaded
                // or any MAC is computed, on both paths. Its result is replaced by the next
                // checked call.
                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.SetConfig((ushort)0xA4, AuthMode));

                // With the software keystore the key is loaded as AES 128 whatever type is used
                // elsewhere. The MAC then uses the overload that takes 0xFFFF and a null argument.
                if (UseSWKeyStore)
                {
                    byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    retValue = FormatSetKey(retValue, SWKey, SDMFileReadKeyVersion, SDMFileReadKeyNum, "AES 128");
                    retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.CalculateMACSDM((ushort)0xFFFF, SDMOption, (ushort)SDMFileReadKeyNum, (ushort)SDMFileReadKeyVersion, null, UID, SDMReadCtr, CMACInputData, CMACInputDataLength, out Data));
                }
                else
                {
                    // Without the software keystore, the RAM key number and version must be in the
                    // map. A missing read counter becomes three zero bytes.
                    SDMFileReadRamKeyNum = (byte)sendData.ArgumentMap["SDMFileReadRamKeyNum"][0];
                    SDMFileReadRamKeyVersion = (byte)sendData.ArgumentMap["SDMFileReadRamKeyVersion"][0];

                    if (SDMReadCtr == null)
                    {
                        SDMReadCtr = new byte[3];
                    }
                    retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.CalculateMACSDM(SDMOption, (ushort)SDMFileReadKeyNum, (ushort)SDMFileReadKeyVersion, (ushort)SDMFileReadRamKeyNum, (ushort)SDMFileReadRamKeyVersion, UID, SDMReadCtr, CMACInputData, CMACInputDataLength, out Data));
                }

                // Data is cloned into the result. If the call returns a failure that CheckSuccess
                // passes back without throwing and leaves Data null, Clone throws and the general
                // catch reports that exception instead.
                retValue.ArgumentMap.Add("Data", new List<object> { Data.Clone(), typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Decrypts the SDM PICC Data of the NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>AuthMode, UseSWKeyStore, DecryptionKeyNum, DecryptionKeyVersion, EncryptedFileOrPICCData and SWKey</word>
		/// </param>
        public Ntagi2cData NTAG424DNADecryptSDMPICCData(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                ushort AuthMode = (ushort)sendData.ArgumentMap["AuthMode"][0];
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                int DecryptionKeyNum = (byte)sendData.ArgumentMap["DecryptionKeyNum"][0];
                int DecryptionKeyVersion = (byte)sendData.ArgumentMap["DecryptionKeyVersion"][0];
                byte[] EncryptedFileOrPICCData = (byte[])sendData.ArgumentMap["EncryptedFileOrPICCData"][0];

                byte[] Data = null;

                if (UseSWKeyStore)
                {
                    byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    retValue = FormatSetKey(retValue, SWKey, DecryptionKeyVersion, DecryptionKeyNum, "AES 128");
                }

                // Here SetConfig runs after the key is loaded, the reverse of the order in the SDM
                // calculation and ENC decryption. Both steps still run before the decrypt call.
                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.SetConfig((ushort)0xA4, AuthMode));
                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.DecryptSDMPICCData((ushort)DecryptionKeyNum, (ushort)DecryptionKeyVersion, EncryptedFileOrPICCData, out Data));

                retValue.ArgumentMap.Add("Data", new List<object> { Data.Clone(), typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Decrypts the SDM ENC PICC Data of the NTAG 424 DNA card
		/// </summary>
		/// <param name="sendData">
		/// <word>AuthMode, SDMOption, UID, SDMReadCtr, UseSWKeyStore, DecryptionKeyNum, DecryptionKeyVersion, EncryptedFileOrPICCData and SWKey</word>
		/// </param>
        public Ntagi2cData NTAG424DNADecryptSDMENCData(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;

            try
            {
                ushort AuthMode = (ushort)sendData.ArgumentMap["AuthMode"][0];
                byte SDMOption = (byte)sendData.ArgumentMap["SDMOption"][0];
                byte[] UID = (byte[])sendData.ArgumentMap["UID"][0];
                byte[] SDMReadCtr = (byte[])sendData.ArgumentMap["SDMReadCtr"][0];
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                int DecryptionKeyNum = (byte)sendData.ArgumentMap["DecryptionKeyNum"][0];
                int DecryptionKeyVersion = (byte)sendData.ArgumentMap["DecryptionKeyVersion"][0];
                int DecryptionRamKeyNum;
                int DecryptionRamKeyVersion;
                byte[] EncryptedFileOrPICCData = (byte[])sendData.ArgumentMap["EncryptedFileOrPICCData"][0];

                byte[] Data = null;

                retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.SetConfig((ushort)0xA4, AuthMode));

                if (UseSWKeyStore)
                {
                    byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    retValue = FormatSetKey(retValue, SWKey, DecryptionKeyVersion, DecryptionKeyNum, "AES 128");
                    retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.DecryptSDMENCFileData((ushort)SDMOption, (ushort)DecryptionKeyNum, (ushort)DecryptionKeyVersion, UID, SDMReadCtr, EncryptedFileOrPICCData, out Data));
                }
                else
                {
                    DecryptionRamKeyNum = (byte)sendData.ArgumentMap["DecryptionRamKeyNum"][0];
                    DecryptionRamKeyVersion = (byte)sendData.ArgumentMap["DecryptionRamKeyVersion"][0];

                    // A null counter becomes three zero bytes only on the RAM key path. The
                    // software-key path passes null on.
                    if (SDMReadCtr == null)
                    {
                        SDMReadCtr = new byte[3];
                    }
                    retValue = CheckSuccess(CommObjects.Instance.m_mfntag424DNA.DecryptSDMENCFileData((ushort)SDMOption, (ushort)DecryptionKeyNum, (ushort)DecryptionKeyVersion, (ushort)DecryptionRamKeyNum, (ushort)DecryptionRamKeyVersion, UID, SDMReadCtr, EncryptedFileOrPICCData, out Data));
                }

                retValue.ArgumentMap.Add("Data", new List<object> { Data.Clone(), typeof(byte[]) });
            }
            catch (Ntagi2cException NTAGEx)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = NTAGEx.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            catch (Exception Ex)
            {
                retValue.Status = -1;
                retValue.ErrorMessage = Ex.Message;
                retValue.ProcessingTime = "";
                return retValue;
            }
            return retValue;
        }

		/// <summary>
		/// This Method Activates the ISO15693 Card 
		/// </summary>
		/// <param name="sendData">
		/// <word>iFlags and AFIVal</word>
		/// </param>
        public Ntagi2cData ActivateCard(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

			
			//
			// This param is used to avoid the logging 
			//
			if(sendData.ArgumentMap.ContainsKey("DisableLoging"))
			{
				// Only the presence of the key matters and its value is never read, so a
				// DisableLoging entry holding false still disables logging.
				CommObjects.Instance.m_disableLoging = true;
			}
			else
			{
				// Each call without the key switches logging back on, so the flag never outlasts
				// one activation or inventory.
				CommObjects.Instance.m_disableLoging = false;
			}
			
            try
            {
                // Activation uses no option, a four-byte zero mask and specificUid 0. Only iFlags
                // and AFI come from the map.
                BraviNor.palSli15693.OptionsActivate amode = BraviNor.palSli15693.OptionsActivate.NO_OPTION;
                byte iFlags = (byte)sendData.ArgumentMap["iFlags"][0];
                // Convert.ToByte accepts any convertible value from 0 to 255, such as a boxed int
                // or a numeric string, where the (byte) unboxing of iFlags does not. 256 throws
                // OverflowException.
                byte AFIVal = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);

                byte[] MaskVal = new byte[4];
                byte specificUid = 0;
                byte actualUidLen = 0;
                byte[] UID = null;

                byte more = 0;

                retValue = CheckSuccess(CommObjects.Instance.m_icode.ActivateCard(amode, iFlags, AFIVal, MaskVal, specificUid, out actualUidLen, out UID, out more));

                retValue.ArgumentMap.Add("UID", new List<object> { UID, typeof(byte[]) });
                retValue.ArgumentMap.Add("More", new List<object> { more, typeof(byte) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				// Both catches give Status -1 with the exception text, so it does not matter which
				// one a CheckSuccess failure reaches. The same holds in the ISO 15693 methods
				// below.
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				// This catch sets only the message. Status stays -1 from the start, or holds the
				// last CheckSuccess result if a later step threw, and ProcessingTime is kept.
				retValue.ErrorMessage = Ex.Message;
			}
            return retValue;
        }
		
		/// <summary>
		/// This Method Inventories the ISO15693 Card 
		/// </summary>
		/// <param name="sendData">
		/// <word>AFIVal</word>
		/// </param>
        public Ntagi2cData Inventory(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;

            //
			// This param is used to avoid the logging 
			//
			if(sendData.ArgumentMap.ContainsKey("DisableLoging"))
			{
				CommObjects.Instance.m_disableLoging = true;
			}
			else
			{
				CommObjects.Instance.m_disableLoging = false;
			}
			try
            {
                // The flags are fixed at 0x36 (0x02 | 0x04 | 0x10 | 0x20). Unlike ActivateCard, no
                // iFlags key is read.
                byte iFlags = (byte)(0x02 | 0x04 | 0x10 | 0x20);
                byte AFIVal = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);

                byte[] MaskVal = new byte[4];
                byte specificUid = 0;
                byte actualUidLen = 0;
                byte[] UID = null;

                retValue = CheckSuccess(CommObjects.Instance.m_icode.Inventory(iFlags, AFIVal, MaskVal, specificUid, out actualUidLen, out UID));
                
                retValue.ArgumentMap.Add("UID", new List<object> { UID, typeof(byte[]) });
                // Under "More" this method stores actualUidLen, while ActivateCard stores its more
                // byte under the same key. Consumers get different contents from the two methods.
                retValue.ArgumentMap.Add("More", new List<object> { actualUidLen, typeof(byte) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Sets the ISO15693 Card to Quiet Mode 
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData StayQuiet(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                retValue = CheckSuccess(CommObjects.Instance.m_icode.StayQuiet());
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Exchanges the ISO15693 Format Data With the ISO15693 Card 
		/// </summary>
		/// <param name="sendData">
		/// <word>Option and ExchangeBytes</word>
		/// </param>
        public Ntagi2cData ISO15693_Exchange(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            // In decimal, 0x4E20 is 20000 and 0x0144 is 324. Both are written to config id 2 of
            // m_icode below.
            ushort timo = (ushort)0x4E20;
            ushort CmdTime = (ushort)0x0144;

            try
            {
                // Option must be boxed as an int.
                int option = (int)sendData.ArgumentMap["Option"][0];
                byte[] ExchangeBytes = (byte[])sendData.ArgumentMap["ExchangeBytes"][0];
                // Only the listed reader types get their timing changed. For any other reader the
                // exchange runs with whatever configuration is current.
                if ((CommObjects.Instance.cl_reader == CL_READER.PROSEDE_SELECT) || (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX) || (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode) || (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode) || (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701) || (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX))
                {
                    // The first command byte picks the timing, so for these readers ExchangeBytes
                    // must hold at least one byte. An empty array throws IndexOutOfRangeException
                    // and ends in Status -1. For 0xA1 or 0xB1 the HAL TX wait control is set to
                    // 0x0F and 324 is used; any other first byte gets 20000.
                    if ((ExchangeBytes[0] == 0xA1) || (ExchangeBytes[0] == 0xB1))
                    {
                        // These settings stay in force after the method returns. A later exchange
                        // on a listed reader with another first byte changes only the id 2 value,
                        // not the TX wait control.
                        CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.bTXWaitCtrl, 0x0F);
                        CommObjects.Instance.m_icode.SetConfig(2, CmdTime);
                    }
                    else
                    {
                        CommObjects.Instance.m_icode.SetConfig(2, timo);
                    }
                } 
                byte[] pRxBuffer = null;
                
                retValue = CheckSuccess(CommObjects.Instance.m_icode.Exchange(option, ExchangeBytes, out pRxBuffer));

                retValue.ArgumentMap.Add("pRxBuffer", new List<object> { pRxBuffer, typeof(byte[]) });
            }
		    catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Puts the ISO15693 Card to Persistent Mode 
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData StayQuietPersistent(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                retValue = CheckSuccess(CommObjects.Instance.m_icode.StayQuietPersistent());
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Resets the ISO15693 Card to Ready Mode 
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData ResetToReady(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                retValue = CheckSuccess(CommObjects.Instance.m_icode.ResetToReady());
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Selects the ISO15693 Card  
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData Select(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                retValue = CheckSuccess(CommObjects.Instance.m_icode.Select());
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		
		/// <summary>
		/// This Method Sets the New Configuration of HAL for ISO15693
		/// </summary>
		/// <param name="sendData">
		/// <word>ConfigId and ConfigVal</word>
		/// </param>
        public Ntagi2cData SetConfig(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                // ConfigId and ConfigVal must be boxed as int here. ALSetConfig expects ushort and
                // goes to m_alICode instead of m_icode.
                int ConfigId = (int)sendData.ArgumentMap["ConfigId"][0];
                int ConfigVal = (int)sendData.ArgumentMap["ConfigVal"][0];
                
                retValue = CheckSuccess(CommObjects.Instance.m_icode.SetConfig(ConfigId, ConfigVal));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Gets the Old Configuration of HAL for ISO15693
		/// </summary>
		/// <param name="sendData">
		/// <word>ConfigId</word>
		/// </param>
        public Ntagi2cData GetConfig(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                int ConfigId = (int)sendData.ArgumentMap["ConfigId"][0];
                int ConfigVal = 0;
                
                retValue = CheckSuccess(CommObjects.Instance.m_icode.GetConfig(ConfigId, out ConfigVal));

                // ConfigVal is returned boxed as an int under the same key name that SetConfig
                // reads.
                retValue.ArgumentMap.Add("ConfigVal", new List<object> { ConfigVal, typeof(int) });
				
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Sets the ISO15693 Configuration of ALHAL for ISO15693
		/// This Set Configuration is different for different Readers
		/// </summary>
		/// <param name="sendData">
		/// <word>ConfigId and ConfigVal</word>
		/// </param>
        public Ntagi2cData ALSetConfig(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                ushort ConfigId = (ushort)sendData.ArgumentMap["ConfigId"][0];
                ushort ConfigVal = (ushort)sendData.ArgumentMap["ConfigVal"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.SetConfig(ConfigId, ConfigVal));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Gets a Configuration value of the ICODE application layer
		/// </summary>
		/// <param name="sendData">
		/// <word>ConfigId</word>
		/// </param>
        public Ntagi2cData ALGetConfig(Ntagi2cData sendData)
        {
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

			try
            {
                ushort ConfigId = (ushort)sendData.ArgumentMap["ConfigId"][0];
                ushort ConfigVal;
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.GetConfig(ConfigId, out ConfigVal));
                retValue.ArgumentMap.Add("ConfigVal", new List<object>() { ConfigVal, typeof(ushort) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Sets the Serial Number of the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>UID</word>
		/// </param>
        public Ntagi2cData SetSerialNo(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte[] pRxBuffer = (byte[])sendData.ArgumentMap["UID"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_icode.SetSerialNo(pRxBuffer));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Gets the Serial Number of the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData GetSerialNo(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte[] pUIDBuffer = (byte[])sendData.ArgumentMap["UID"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_icode.GetSerialNo(out pUIDBuffer));
                retValue.ArgumentMap.Add("UID", new List<object> { pUIDBuffer, typeof(byte[]) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		
		/// <summary>
		/// This Method Performs Inventory Read with the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>iFlags, AFIVal, UID, InvFirstBlock, and InvNoOfBlock</word>
		/// </param>
        public Ntagi2cData InventoryRead(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            byte iFlags = 0x22;
			try
            {
                // iFlags must be boxed as a byte. The 0x22 above applies only until this read
                // succeeds.
                iFlags = (byte)sendData.ArgumentMap["iFlags"][0];
                byte AFIVal = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);
                byte[] Maskval = new byte[4];
                byte specificUid = 0;
                byte[] UID = (byte[])sendData.ArgumentMap["UID"][0];
                byte InvFirstBlock = Convert.ToByte(sendData.ArgumentMap["InvFirstBlock"][0]);
                byte InvNoOfBlock = Convert.ToByte(sendData.ArgumentMap["InvNoOfBlock"][0]);
                byte[] RetData = null;

                // This method and FastInventoryRead go through m_alICode and take the caller's
                // UID. The inventory page reads use m_icode and receive UID as an output instead.
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.InventoryRead(iFlags, AFIVal, Maskval, specificUid, InvFirstBlock, InvNoOfBlock, UID, out RetData));
                retValue.ArgumentMap.Add("mData", new List<object> { RetData, typeof(byte[]) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		
		/// <summary>
		/// This Method Performs Inventory Read Extended with the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>iFlags, AFIVal, extOption, InvFirstBlock, and InvNoOfBlock</word>
		/// </param>
        public Ntagi2cData InventoryReadExtended(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            byte iFlags = 0x22;
            try
            {
                iFlags = (byte)sendData.ArgumentMap["iFlags"][0];
                byte AFIVal = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);
                byte extOption = Convert.ToByte(sendData.ArgumentMap["extOption"][0]);
                byte[] Maskval = new byte[4];
                byte specificUid = 0;
                byte[] numOfBlocks;
                byte[] UID = null;
                byte[] RetData = null;
                byte InvFirstBlock = Convert.ToByte(sendData.ArgumentMap["InvFirstBlock"][0]);
                byte InvNoOfBlock = Convert.ToByte(sendData.ArgumentMap["InvNoOfBlock"][0]);

                numOfBlocks = new byte[4];
                byte[] ACNFlags = new byte[4];
                retValue = CheckSuccess(CommObjects.Instance.m_icode.InventoryReadExtended(iFlags, AFIVal, Maskval, specificUid, extOption, numOfBlocks, InvFirstBlock, (ushort)InvNoOfBlock, out ACNFlags, out UID, out RetData));
                retValue.ArgumentMap.Add("mData", new List<object> { RetData, typeof(byte[]) });
                retValue.ArgumentMap.Add("UID", new List<object> { UID, typeof(byte[]) });
                retValue.ArgumentMap.Add("ACNFlags", new List<object> { ACNFlags, typeof(byte[]) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Performs Fast Inventory Read with the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>iFlags, AFIVal, UID, InvFirstBlock, InvNoOfBlock</word>
		/// </param>
        public Ntagi2cData FastInventoryRead(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            byte iFlags = 0x22;
			try
            {
                iFlags = (byte)sendData.ArgumentMap["iFlags"][0];
                byte AFIVal = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);

                byte[] Maskval = new byte[4];
                byte specificUid = 0;
                byte[] UID = (byte[])sendData.ArgumentMap["UID"][0];
                byte InvFirstBlock = Convert.ToByte(sendData.ArgumentMap["InvFirstBlock"][0]);
                byte InvNoOfBlock = Convert.ToByte(sendData.ArgumentMap["InvNoOfBlock"][0]);
                byte[] RetData = null;

                retValue = CheckSuccess(CommObjects.Instance.m_alICode.FastInventoryRead(iFlags, AFIVal, Maskval, specificUid, InvFirstBlock, InvNoOfBlock, UID, out RetData));
                retValue.ArgumentMap.Add("mData", new List<object> { RetData, typeof(byte[]) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method reads the Fast Inventory Read Extended parameters for the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>iFlags, AFIVal, InvFirstBlock, InvNoOfBlock</word>
		/// </param>
        public Ntagi2cData FastInventoryReadExtended(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            try
            {
                byte iFlags = (byte)sendData.ArgumentMap["iFlags"][0];
                byte AFIVal = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);
                byte InvFirstBlock = Convert.ToByte(sendData.ArgumentMap["InvFirstBlock"][0]);
                byte InvNoOfBlock = Convert.ToByte(sendData.ArgumentMap["InvNoOfBlock"][0]);
                byte extOption = Convert.ToByte(sendData.ArgumentMap["extOption"][0]);
                byte[] ACNFlags, UID, RetData;
                // As InventoryReadExtended: no mask and no CID.
                retValue = CheckSuccess(CommObjects.Instance.m_icode.FastInventoryReadExtended(iFlags, AFIVal, new byte[4], 0, extOption, new byte[4], InvFirstBlock, (ushort)InvNoOfBlock, out ACNFlags, out UID, out RetData));
                retValue.ArgumentMap.Add("mData", new List<object> { RetData, typeof(byte[]) });
                retValue.ArgumentMap.Add("UID", new List<object> { UID, typeof(byte[]) });
                retValue.ArgumentMap.Add("ACNFlags", new List<object> { ACNFlags, typeof(byte[]) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		
		/// <summary>
		/// This Method Performs Inventory PageRead with the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>iFlags, AFIVal, InvFirstBlock, InvNoOfBlock</word>
		/// </param>
        public Ntagi2cData InventoryPageRead(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            byte iFlags = 0x00;
			try
            {
                iFlags = (byte)sendData.ArgumentMap["iFlags"][0];
                byte AFIVal = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);

                byte[] Maskval = new byte[4];
                byte specificUid = 0;
                byte[] UID = null;
                byte InvFirstBlock = Convert.ToByte(sendData.ArgumentMap["InvFirstBlock"][0]);
                byte InvNoOfBlock = Convert.ToByte(sendData.ArgumentMap["InvNoOfBlock"][0]);
                byte[] RetData = null;

                retValue = CheckSuccess(CommObjects.Instance.m_icode.InventoryPageRead(iFlags, AFIVal, Maskval, specificUid,
                    InvFirstBlock, (ushort)InvNoOfBlock, out UID, out RetData));
                retValue.ArgumentMap.Add("mData", new List<object> { RetData, typeof(byte[]) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Performs Fast Inventory Page Read with the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>iFlags, AFIVal, InvFirstBlock, InvNoOfBlock</word>
		/// </param>
        public Ntagi2cData FastInventoryPageRead(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            byte iFlags = 0x22;
			try
            {
                iFlags = (byte)sendData.ArgumentMap["iFlags"][0];
                byte AFIVal = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);

                byte[] Maskval = new byte[4];
                byte specificUid = 0;
                byte[] UID = null;
                byte InvFirstBlock = Convert.ToByte(sendData.ArgumentMap["InvFirstBlock"][0]);
                byte InvNoOfBlock = Convert.ToByte(sendData.ArgumentMap["InvNoOfBlock"][0]);
                byte[] RetData = null;

                retValue = CheckSuccess(CommObjects.Instance.m_icode.FastInventoryPageRead(iFlags, AFIVal, Maskval, specificUid,
                    InvFirstBlock, (ushort)InvNoOfBlock, out UID, out RetData));
                retValue.ArgumentMap.Add("mData", new List<object> { RetData, typeof(byte[]) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		
		/// <summary>
		/// This Method Reads a Single Block of the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>FirstBlock</word>
		/// </param>
        public Ntagi2cData ReadBlock(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;

            try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                byte FirstBlock = (byte)sendData.ArgumentMap["FirstBlock"][0];
                byte[] RetData = null;
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ReadSingleBlock((byte)opt, FirstBlock, out RetData));
                
                // Data is added only when the library returned bytes, so callers must check for
                // the key. The signature readers above always add it.
                if (RetData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		
		/// <summary>
		/// This Method Extended Reads Single Blocks with the ISO15693 Card as per the number of blocks requested
		/// The protocol supports 65535 blocks
		/// </summary>
		/// <param name="sendData">
		/// <word>FirstBlock</word>
		/// </param>
        public Ntagi2cData ExtendedReadSingleBlock(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                // FirstBlock is a ushort here, so blocks above 255 can be addressed. The boxed
                // value must be a ushort, not an int.
                ushort FirstBlock = (ushort)sendData.ArgumentMap["FirstBlock"][0];
                byte[] RetData = null;
                
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ExtendedReadSingleBlock((byte)opt, FirstBlock, out RetData));

                if (RetData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		
		/// <summary>
		/// This Method Reads Multiple Blocks with the ISO15693 Card as per the number of blocks requested
		/// The protocol supports 255 blocks at a time
		/// </summary>
		/// <param name="sendData">
		/// <word>FirstBlock and NoofBlocks</word>
		/// </param>
        public Ntagi2cData ReadMultipleBlock(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                byte FirstBlock = (byte)sendData.ArgumentMap["FirstBlock"][0];
                byte NoofBlocks = (byte)sendData.ArgumentMap["NoofBlocks"][0];
                byte[] RetData = null;
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ReadMultipleBlocks((byte)opt, FirstBlock, (byte)NoofBlocks, out RetData));

                if (RetData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		
		/// <summary>
		/// This Method Writes Single Block with the ISO15693 Card for the requested Block
		/// </summary>
		/// <param name="sendData">
		/// <word>PageNo and Data</word>
		/// </param>
        public Ntagi2cData WriteBlock(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                // The block number comes from the "PageNo" key, not "FirstBlock".
                byte FirstBlock = (byte)sendData.ArgumentMap["PageNo"][0];
                byte[] Data = (byte[])sendData.ArgumentMap["Data"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.WriteSingleBlock((byte)opt, FirstBlock, Data));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Locks Single Block with the ISO15693 Card for the requested Block
		/// </summary>
		/// <param name="sendData">
		/// <word>BlockNo</word>
		/// </param>
        public Ntagi2cData LockBlock(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                byte Blockno = (byte)sendData.ArgumentMap["BlockNo"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.LockBlock((byte)opt, Blockno));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Write the AFI on the ISO 15693 card
		/// </summary>
		/// <param name="sendData">
		/// <word>AFI</word>
		/// </param>
        public Ntagi2cData WriteAFI(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                byte Data = (byte)sendData.ArgumentMap["AFI"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.WriteAFI((byte)opt, Data));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Locks the AFI on the ISO 15693 card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData LockAFI(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.LockAFI((byte)opt));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Writes the DSFID into the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>DSFID</word>
		/// </param>
        public Ntagi2cData WriteDSFID(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                byte Data = (byte)sendData.ArgumentMap["DSFID"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.WriteDSFID((byte)opt, Data));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Locks the DSFID into the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>Option</word>
		/// </param>
        public Ntagi2cData LockDSFID(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//


			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                // Unlike the other lock commands here, the option byte comes from the map.
                byte opt = (byte)sendData.ArgumentMap["Option"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.LockDSFID(opt));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method sets the EAS into the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData SetEAS(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            // Option 0 is fixed for SetEAS, ResetEAS and LockEAS.
            byte opt = 0x00;
			try
            {
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.SetEAS(opt));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method resets the EAS on the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData ReSetEAS(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            byte opt = 0x00;
			try
            {
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ResetEAS(opt));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Locks the EAS on the ISO 15693 Card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData LockEAS(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            byte opt = 0x00;
			try
            {
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.LockEAS(opt));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Writes EAS ID on the ISO 15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>EASID</word>
		/// </param>
        public Ntagi2cData WriteEASID(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte[] PData = (byte[])sendData.ArgumentMap["EASID"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.WriteEASID(PData));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Sets the EAS allarm on the ISO 15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>EASOption, EASMaskLength, EASMask</word>
		/// </param>
        public Ntagi2cData EASAlarm(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte[] RspCode = null;
                bool EASOption = (bool)sendData.ArgumentMap["EASOption"][0];
                byte opt = 0;

                // The bool maps to option byte 1 for true and 0 for false.
                if (EASOption)
                {
                    opt = 1;
                }
                else
                {
                    opt = 0;
                }

                byte EASMaskLength = (byte)sendData.ArgumentMap["EASMaskLength"][0];
                byte[] EASMask = (byte[])sendData.ArgumentMap["EASMask"][0];
                // The library takes the mask before its length, the reverse of the order read
                // here. The length is passed as given, independent of EASMask.Length.
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.EASAlarm(opt, EASMask, EASMaskLength, out RspCode));

                if (RspCode != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RspCode.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Gets the ISO15693 Responces as System Information Details
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData GetSystemInformation(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;

			try
            {
                byte[] RspCode = null;
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.GetSystemInformation(out RspCode));

                if (RspCode != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RspCode.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Gets the MultiBlock Security status from the ISO 15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>FirstBlock, NoofBlocks</word>
		/// </param>
        public Ntagi2cData GetMultiBlockSecurityStatus(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte FirstBlock = (byte)sendData.ArgumentMap["FirstBlock"][0];
                byte NoofBlocks = (byte)sendData.ArgumentMap["NoofBlocks"][0];
                byte[] RspCode = null;
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.GetMultipleBlockSecurityStatus(FirstBlock, NoofBlocks, out RspCode));

                if (RspCode != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RspCode.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }

		/// <summary>
		/// This Method Gets the MultiBlock Protection Status from the ISO 15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>FirstBlock, NoofBlocks</word>
		/// </param>
        public Ntagi2cData GetMultipleBlockProtStatus(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte FirstBlock = (byte)sendData.ArgumentMap["FirstBlock"][0];
                byte NoofBlocks = (byte)sendData.ArgumentMap["NoofBlocks"][0];
                byte[] RspCode = null;
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.GetMultipleBlockProtectionStatus(FirstBlock, NoofBlocks, out RspCode));

                if (RspCode != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RspCode.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Gets the Radndom number from the ISO 15693 Card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData GetRandomNumber(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte[] RspCode = null;
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.GetRandomNumber(out RspCode));
                if (RspCode != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RspCode.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Sets the Password into the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>PwdId and PwdData</word>
		/// </param>
        public Ntagi2cData SetPassword(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//


			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte PwdId = (byte)sendData.ArgumentMap["PwdId"][0];
                byte[] PwdData = (byte[])sendData.ArgumentMap["PwdData"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.SetPassword(PwdId, PwdData));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Writes the Password into the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>PwdId and PwdData</word>
		/// </param>
        public Ntagi2cData WritePassword(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte PwdId = (byte)sendData.ArgumentMap["PwdId"][0];
                byte[] PwdData = (byte[])sendData.ArgumentMap["PwdData"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.WritePassword(PwdId, PwdData));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Locks the Password into the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>PwdId</word>
		/// </param>
        public Ntagi2cData LockPassword(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte PwdId = (byte)sendData.ArgumentMap["PwdId"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.LockPassword(PwdId));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Protects Page into the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>PageNo and PStatus</word>
		/// </param>
        public Ntagi2cData ProtectPage(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte PageNo = (byte)sendData.ArgumentMap["PageNo"][0];
                byte PStatus = (byte)sendData.ArgumentMap["PStatus"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ProtectPage(PageNo, PStatus));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Locks Page Protection into the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>PageNo</word>
		/// </param>
        public Ntagi2cData LockPageProtection(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte PageNo = (byte)sendData.ArgumentMap["PageNo"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.LockPageProtectionCondition(PageNo));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method is to apply SLIX2_64BitProtection to the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData SLIX2_64BitProtection(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.PasswordProtection_64Bit());
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Applies the PasswordProtect command
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData PasswordProtect(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.PasswordProtectEAS());
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }

		/// <summary>
		/// This Method Password-protects the AFI of the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData PasswordProtect_AFI(Ntagi2cData sendData)
        {
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            try
            {
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.PasswordProtectAFI());
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }

		/// <summary>
		/// This Method Enables the privacy on the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>XPwd</word>
		/// </param>
        public Ntagi2cData EnablePrivacy(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//


			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte[] XPwd = (byte[])sendData.ArgumentMap["XPwd"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.EnablePrivacy(XPwd));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Destroyes the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>XPwd</word>
		/// </param>
        public Ntagi2cData Destroy(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {

                byte[] XPwd = (byte[])sendData.ArgumentMap["XPwd"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.Destroy(XPwd));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }

		/// <summary>
		/// This Method Performs ISO15693 GetNXPSystemInformation from the Card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData GetNXPSystemInformation(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte[] RspCode = null;
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.GetNXPSystemInformation(out RspCode));

                if (RspCode != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RspCode.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
            
        }
		/// <summary>
		/// This Method Performs ISO15693 Read Signature from the Card
		/// </summary>
		/// <param name="sendData">
		/// </param>
        public Ntagi2cData ReadSignature(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;


			try
            {
                byte[] SignatureData = null;
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ReadSignature(out SignatureData));  

                if (SignatureData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { SignatureData.Clone(), typeof(byte[]) });
                }
                else
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { null, typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }

		/// <summary>
		/// This Method Verifies the Signature of the Card.
		/// </summary>
		/// <param name="sendData">
		/// <word>UID, Signature and PublicKey</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data,Byte data</returns>
		/// 
        public Ntagi2cData ValidationCheck(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;

            // Unlike UltralightVerifySignature, the argument reads and the process start here are
            // inside the try, so a missing key or a failed start becomes Status -1.
            try
            {
                byte[] UID = (byte[])sendData.ArgumentMap["UID"][0];
                byte[] Signature = (byte[])sendData.ArgumentMap["Signature"][0];
                byte[] PublicKey = (byte[])sendData.ArgumentMap["PublicKey"][0];

                string strUid = HexStringConverter.ByteArrayToString2(UID, MaskType.Unsecure);
                string strSignature = HexStringConverter.ByteArrayToString2(Signature, MaskType.Unsecure);
                string pubKey = HexStringConverter.ByteArrayToString2(PublicKey, MaskType.Unsecure);

                string retString;
                // The curve is fixed to secp128r1 here, while UltralightVerifySignature takes it
                // from the map. The folder rule, the argument order and the "success" match are
                // the same.
                string curve_type = "secp128r1";
				string codeBaseDirectory;
				string appDirectory;
				
				codeBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
				appDirectory = codeBaseDirectory.Remove(0,Constants.CODE_BASE_PREFIX_LENGTH);
                
                string libraryPath = appDirectory + @"\libeay32.dll";
                if (File.Exists(libraryPath))
				{
					string verifierPath = appDirectory + @"\verify_ecdsa_cli.exe";
	                if (File.Exists(verifierPath))
	                {
	                    // Start the child process.
	                    var cmd = new ProcessStartInfo();
	                    cmd.FileName = verifierPath;
	                    cmd.UseShellExecute = false;
	                    cmd.RedirectStandardOutput = true;
	                    cmd.CreateNoWindow = true;
	                    cmd.UseShellExecute = false;
	                    cmd.Arguments = strUid + " " + (strUid.Length / 2).ToString() + " " + strSignature + " " + pubKey + " " + curve_type;
	                    using (var p = Process.Start(cmd))
	                    {
	                        p.WaitForExit();
	                        using (var outputStream = p.StandardOutput)
	                        {
	                            retString = outputStream.ReadToEnd();
	
	                            if (retString.Contains("success"))
	                            {
	                                retValue.Status = 0;
	                                retValue.ErrorMessage = "PASS";
	                            }
	                            else
	                            {
	                                retValue.Status = -1;
	                                retValue.ErrorMessage = "Verify Signature Failed";
	                                retValue.ProcessingTime = "";
	                            }
	                        }
	                    }
					}
	            }
				else
				{
					retValue.Status = -1;
					retValue.ErrorMessage = "libeay32.dll not found";
					retValue.ProcessingTime = "";
				}
    
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}

            return retValue;
        }
		/// <summary>
		/// This Method Authenticates the ISO15693 Card.
		/// </summary>
		/// <param name="sendData">
		/// <word>CardKeyNo, KeyNo, KeyVersion, DivInput, DivInputLen, KeyStore, SWKey, KeyType</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data,Byte data</returns>
		/// 
        public Ntagi2cData AuthenticateTAM1(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            try
            {
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                byte KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte KeyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] DivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                byte DivInputLen = (byte)sendData.ArgumentMap["DivInputLen"][0];
                // Key ID 0 is fixed and is not read from the map.
                byte KeyID = 0x00;
                
                // KeyStore must be boxed as an int. Only 0 loads a software key, and only for
                // KeyType "AES 128". Any other key type loads nothing, and authentication uses
                // whatever entry KeyNo already holds.
                int KEYSTORE = (int)sendData.ArgumentMap["KeyStore"][0];
                
                if (KEYSTORE == 0)
				{
	                string KeyType = (string)sendData.ArgumentMap["KeyType"][0];
	                byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
	
	                if (KeyType == "AES 128")
	                {
	                    retValue = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.KT_AES128));
	                    retValue = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.KT_AES128, SWKey.Clone() as byte[], KeyVersion));
	                }
				}

                // DivInputLen is passed as given, independent of DivInput.Length.
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.AuthenticateTAM1(KeyID, KeyNo, KeyVersion, CardKeyNo, DivInput, DivInputLen));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		
		/// <summary>
		/// This Method Authenticates MAM protocol of the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>CardKeyNo, KeyNo, KeyVersion, DivInput, DivInputLen, PurposeMAM2, KeyStore, SWKey, KeyType</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data,Byte data</returns>
		/// 
        public Ntagi2cData AuthenticateMAM(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            try
            {
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                byte KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte KeyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] DivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                byte DivInputLen = (byte)sendData.ArgumentMap["DivInputLen"][0];
                byte PurposeMAM2 = (byte)sendData.ArgumentMap["PurposeMAM2"][0];
                int KEYSTORE = (int)sendData.ArgumentMap["KeyStore"][0];
                // Same key loading rule as AuthenticateTAM1: only KeyStore 0 with "AES 128" writes
                // the key.
                if (KEYSTORE == 0)
                {
	                string KeyType = (string)sendData.ArgumentMap["KeyType"][0];
	                byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
	
	                if (KeyType == "AES 128")
	                {
	                    retValue = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.KT_AES128));
	                    retValue = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.KT_AES128, SWKey.Clone() as byte[], KeyVersion));
	                }
                }

                // The first argument is fixed at 0, as KeyID is in AuthenticateTAM1.
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.AuthenticateMAM(0, KeyNo, KeyVersion, CardKeyNo, PurposeMAM2, DivInput, DivInputLen));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Performs challenge on the ISO15693 Card.
		/// </summary>
		/// <param name="sendData">
		/// <word>CardKeyNo</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData Challenge(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            try
            {
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.Challenge(CardKeyNo));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Reads the buffer of the ISO15693 Card.
		/// </summary>
		/// <param name="sendData">
		/// <word>Verify, KeyNo, KeyVersion</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData Read_Buffer(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            try
            {
                byte Verify = (byte)sendData.ArgumentMap["Verify"][0];
                byte KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte KeyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] RetData = null;

                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ReadBuffer(Verify, KeyNo, KeyVersion, out RetData));
                retValue.ArgumentMap.Add("BufferVal", new List<object> { RetData, typeof(byte[]) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Reads the Configuration of the ISO15693 Card.
		/// </summary>
		/// <param name="sendData">
		/// <word>BlockAddr, ConfigValue</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData Read_Config(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            try
            {
                byte[] ConfigValue = (byte[])sendData.ArgumentMap["ConfigValue"][0];
                byte BlockAddr = (byte)sendData.ArgumentMap["BlockAddr"][0];
                // ConfigValue from the map only sizes the request. Its length divided by 4 is the
                // block count, and the array is then replaced by the library's output. 8 bytes ask
                // for 2 blocks, 10 bytes also ask for 2, 3 bytes ask for 0, and 1024 bytes give
                // 256, which the byte cast wraps to 0.
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ReadConfig(BlockAddr, (byte)(ConfigValue.Length / 4), out ConfigValue));
                retValue.ArgumentMap.Add("ConfigValue", new List<object> { ConfigValue, typeof(byte[]) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Writes the Configuration of the ISO15693 Card.
		/// </summary>
		/// <param name="sendData">
		/// <word>BlockAddr, ConfigValue</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData Write_Config(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            try
            {
                byte[] ConfigValue = (byte[])sendData.ArgumentMap["ConfigValue"][0];
                byte BlockAddr = (byte)sendData.ArgumentMap["BlockAddr"][0];
                byte opt = 0x00;
                ushort i = 0;
                byte[] cvalue = new byte[4];
                // There is one WriteConfig per whole 4-byte group, to consecutive blocks from
                // BlockAddr. 12 bytes at BlockAddr 0x10 write blocks 0x10, 0x11 and 0x12. Bytes
                // beyond the last multiple of 4 are not written.
                for (i = 0; i < (ushort)(ConfigValue.Length / 4); i++)
                {
                    Array.Copy(ConfigValue, (i * 4), cvalue, 0, cvalue.Length);
                    // The block number is cast to byte and wraps, so BlockAddr 0xFF with a second
                    // group writes block 0x00. A thrown failure stops the loop with the earlier
                    // blocks already written, and only the last result is returned.
                    retValue = CheckSuccess(CommObjects.Instance.m_alICode.WriteConfig(opt, (byte)(BlockAddr + i), cvalue));
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method performs PickRandom operation on the ISO15693 Card.
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData PickRandomID(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            try
            {
                byte[] RandomID = new byte[2];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.PickRandomID());
                retValue.ArgumentMap.Add("RandomID", new List<object> { RandomID, typeof(byte[]) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method performs Parameter Select function on the ISO15693 Card.
		/// </summary>
		/// <param name="sendData">
		/// <word>BitRate, TimingInfo</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData Parameter_Select(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            try
            {
                byte BitRate = (byte)sendData.ArgumentMap["BitRate"][0];
                byte TimingInfo = (byte)sendData.ArgumentMap["TimingInfo"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ParameterSelect(BitRate, TimingInfo));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method performs Parameter Request function on the ISO15693 Card.
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData Parameter_Request(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            try
            {
                byte BitRate;
                byte Timing;
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ParameterRequest(out BitRate, out Timing));
                // Both values are returned boxed as byte.
                retValue.ArgumentMap.Add("BitRate", new List<object> { BitRate, typeof(byte) });
                retValue.ArgumentMap.Add("Timing", new List<object> { Timing, typeof(byte) });
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		
		/// <summary>
		/// This Method Performs Read SRAM
		/// </summary>
		/// <param name="sendData">
		/// <word>FirstBlock, NoofBlocks</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData ReadSRAM(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                byte FirstBlock = (byte)sendData.ArgumentMap["FirstBlock"][0];
                byte NoofBlocks = (byte)sendData.ArgumentMap["NoofBlocks"][0];
                byte[] RetData = null;

                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ReadSRAM((byte)opt, FirstBlock, NoofBlocks, out RetData));

                if (RetData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		
		
		/// <summary>
		/// This Method Performs Write SRAM on the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>PageNo, NoofBlocks, Data</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData WriteSRAM(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                // The first block comes from the "PageNo" key, as in WriteBlock.
                byte FirstBlock = (byte)sendData.ArgumentMap["PageNo"][0];
                byte NoofBlocks = (byte)sendData.ArgumentMap["NoofBlocks"][0];

                byte[] Data = (byte[])sendData.ArgumentMap["Data"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.WriteSRAM((byte)opt, FirstBlock, NoofBlocks, Data));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Read I2C protocol on the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>AddrsConfig and NoofBytes</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData ReadI2C(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte AddrsConfig = (byte)sendData.ArgumentMap["AddrsConfig"][0];
                byte NoofBytes = (byte)sendData.ArgumentMap["NoofBytes"][0];

                byte[] RetData = null;
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.I2CMRead(AddrsConfig, NoofBytes, out RetData));

                if (RetData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		
		/// <summary>
		/// This Method Writes I2C protocol on the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>AddrsConfig and Data</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData WriteI2C(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                byte AddrsConfig = (byte)sendData.ArgumentMap["AddrsConfig"][0];
                byte[] Data = (byte[])sendData.ArgumentMap["Data"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.I2CMWrite(AddrsConfig, Data));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Performs Fast Read Multiple Blocks on the ISO15693 Card
		/// </summary>
		/// <param name="sendData">
		/// <word>FirstBlock and NoofBlocks</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData FastRead(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                byte FirstBlock = (byte)sendData.ArgumentMap["FirstBlock"][0];
                byte NoofBlocks = (byte)sendData.ArgumentMap["NoofBlocks"][0];
                byte[] RetData = null;

                retValue = CheckSuccess(CommObjects.Instance.m_alICode.FastReadMultipleBlocks((byte)opt, FirstBlock, NoofBlocks, out RetData));

                if (RetData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }

		/// <summary>
		/// This Method Performs Extended Fast Read Multiple Blocks
		/// </summary>
		/// <param name="sendData">
		/// <word>FirstBlock,NoofBlocks</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
		/// <returns>This method returns the Communication Status with Byte data</returns>
        public Ntagi2cData ExtendedFastRead(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                // Both values must be boxed as ushort, so the range reaches past block 255.
                ushort FirstBlock = (ushort)sendData.ArgumentMap["FirstBlock"][0];
                ushort NoofBlocks = (ushort)sendData.ArgumentMap["NoofBlocks"][0];

                byte[] RetData = null;

                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ExtendedFastReadMultipleBlocks((byte)opt, FirstBlock, NoofBlocks, out RetData));

                if (RetData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		
		/// <summary>
		/// This Method Performs Extended GetMulti Block Security Status
		/// </summary>
		/// <param name="sendData">
		/// <word>FirstBlock and NoofBlocks</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData ExtendedGetMultiBlockSecurityStatus(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                ushort FirstBlock = (ushort)sendData.ArgumentMap["FirstBlock"][0];
                ushort NoofBlocks = (ushort)sendData.ArgumentMap["NoofBlocks"][0];

                byte[] RetData = null;

                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ExtendedGetMultipleBlockSecurityStatus(FirstBlock, NoofBlocks, out RetData));

                if (RetData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Performs Extended Get System Information
		/// </summary>
		/// <param name="sendData">
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData ExtendedGetSystemInformation(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            try
            {
                byte[] RetData = null;
                // Always requests INFO_EXTRA_FIELD; no flag is taken from the map.
                byte InfoFlag = (byte)BraviNor.alICode.InfoParams.INFO_EXTRA_FIELD;


                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ExtendedGetSystemInformation((byte)InfoFlag, out RetData));

                if (RetData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Performs Extended Lock Block
		/// </summary>
		/// <param name="sendData">
		/// <word>BlockNo</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData ExtendedLockBlock(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//
			
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                ushort Blockno = (ushort)sendData.ArgumentMap["BlockNo"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ExtendedLockBlock((byte)opt, Blockno));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Performs Extended Read Multiple Block
		/// </summary>
		/// <param name="sendData">
		/// <word>NoofBlocks</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData ExtendedReadMultipleBlock(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                ushort FirstBlock = (ushort)sendData.ArgumentMap["FirstBlock"][0];
                ushort NoofBlocks = (ushort)sendData.ArgumentMap["NoofBlocks"][0];
                byte[] RetData = null;

                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ExtendedReadMultipleBlocks((byte)opt, FirstBlock, NoofBlocks, out RetData));

                if (RetData != null)
                {
                    retValue.ArgumentMap.Add("Data", new List<object> { RetData.Clone(), typeof(byte[]) });
                }
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }
		/// <summary>
		/// This Method Performs Extended Write Single Block
		/// </summary>
		/// <param name="sendData">
		/// <word>PageNo and Data</word>
		/// This parameter contains all parameters send by UIModel 
		/// </param>
        public Ntagi2cData ExtendedWriteSingleBlock(Ntagi2cData sendData)
        {
			//
			// If all the conditions satisfy, call the Actionservice,pass this data and 
			// based on the return value check the success or failure condition
			//

			var retValue = new Ntagi2cData();
            retValue.Status = -1;
            
			try
            {
                BraviNor.alICode.Option opt = BraviNor.alICode.Option.NO_OPTION;
                // The extended block number is read from "PageNo" and must be boxed as a ushort.
                ushort FirstBlock = (ushort)sendData.ArgumentMap["PageNo"][0];

                byte[] Data = (byte[])sendData.ArgumentMap["Data"][0];
                retValue = CheckSuccess(CommObjects.Instance.m_alICode.ExtendedWriteSingleBlock((byte)opt, FirstBlock, Data));
            }
			catch (ISO15693Exception ISO15693Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage =  ISO15693Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
			catch (Exception Ex)
			{
				retValue.Status = -1;
				retValue.ErrorMessage = Ex.Message;
				retValue.ProcessingTime = "";
				return retValue;
			}
            return retValue;
        }

		/// <summary>
		/// This Method formats the key entry and sets the software key in the keystore
		/// </summary>
		/// <param name="ntagData">
		/// The current result, replaced by the keystore results
		/// </param>
        private Ntagi2cData FormatSetKey(Ntagi2cData ntagData, byte[] SWKey, int KeyVersion, int KeyNo, string KeyType)
        {
            // KeyType must match one of these texts exactly, including case, spaces and
            // punctuation. Several texts share a keystore type: "TDEA - DESFire" and both CRC
            // variants use KT_DES, while "3 Key TDEA - ISO 10116" and "DAM Default Key" use
            // KT_3DES.
            if (KeyType == "TDEA - DESFire")
            {
                // On every branch the entry is formatted with the type first, then the key is set
                // at position 0 with the given version.
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.KT_DES));
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.KT_DES, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "3 Key TDEA - ISO 10116")
            {
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.KT_3DES));
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.KT_3DES, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "AES 128")
            {
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.KT_AES128));
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.KT_AES128, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "AES 192")
            {
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.KT_AES192));
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.KT_AES192, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "TDEA - ISO 10116(CRC16)")
            {
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.KT_DES));
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.KT_DES, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "TDEA ISO 10116(CRC32)")
            {
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.KT_DES));
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.KT_DES, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "DAM Default Key")
            {
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.KT_3DES));
                ntagData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.KT_3DES, SWKey.Clone() as byte[], KeyVersion));
            }
            else
            {
                // Unknown text throws DesException, which is not caught here. Each caller's
                // general catch turns it into Status -1 with this message.
                throw new DesException("GUI,WRONG KEYTYPE");
            }

            // The returned object is the SetKeyAtPos result. The caller replaces its retValue with
            // it and then with the result of the command that follows.
            return ntagData;
        }

        /// <summary>
		/// This method is to filter other Status other than success.
		/// 
		/// If status is success then Status is set to 0, and when timing logging is enabled
		/// the measured 'ProcessingTime' is added (in microseconds or milliseconds)
		/// 
		/// If Status is an unsupported parameter error, the 'ProcessingTime' is added in milliseconds
		/// 
		/// If Status is one of the known persistent errors, an explanation is added to the error message
		/// 
		/// For any other Status an 'Ntagi2cException' is thrown
		/// </summary>
		/// <param name="status">
		/// Status code from the library
		/// </param>
		/// <returns>This method returns the successStatus status</returns>
        private Ntagi2cData CheckSuccess(BraviNor.Status_t status)
        {
            // A fresh result is built for every library status. Callers replace their own retValue
            // with it, so only the last checked call's Status, message and time reach the caller.
            var retValue = new Ntagi2cData();
            retValue.Status = -1;
            // The exception is built for every status, success included, only to take its text. It
            // is thrown only in the last branch, so on success ErrorMessage still holds this
            // status text while Status becomes 0.
            Ntagi2cException ntagex = new Ntagi2cException(status);
            retValue.ErrorMessage = ntagex.Message;

            if (status.Equals(BraviNor.Error_Gen.SUCCESS))
            {
                retValue.Status = 0;
                int processingTime;
			
                // Timing is read only while m_EnableTimingLog is set. Otherwise a successful
                // result keeps the ProcessingTime of a new Ntagi2cData.
                if(CommObjects.Instance.m_EnableTimingLog)
				{
	                BraviNor.Status_t hal_status = new BraviNor.Status_t();
					// The Pegoda2_X_Mode reader is timed through a raw exchange over m_Bal. All
					// other readers use the HAL query in the else branch.
					if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode)
	                {
	                    byte[] twoEquals = new byte[4];
	                    uint time_in_us;
	                    int Reg_Type = 16;
	                    byte[] command = new byte[] { 0x00, 0x31, 0x20, 0x08, 0xA0, 0x0C, 0x04, 0x00, 0x01, 0x00, 0x00, 0xCC };
	                    byte[] pRxBuffer = null;
	                    ushort rxLength = 16;
	                    // The reply must hold at least 10 bytes, because bytes 6 to 9 are copied
	                    // below. A shorter reply throws IndexOutOfRangeException out of
	                    // CheckSuccess, and the caller's general catch then reports Status -1
	                    // although the card command itself returned success.
	                    CommObjects.Instance.m_Bal.Exchange(Reg_Type, command, rxLength, out pRxBuffer);
	                    twoEquals[0] = pRxBuffer[6];
	                    twoEquals[1] = pRxBuffer[7];
	                    twoEquals[2] = pRxBuffer[8];
	                    twoEquals[3] = pRxBuffer[9];
	                    // BitConverter reads the four bytes in the machine's byte order, low byte
	                    // first on a little-endian host. For example, 10 27 00 00 gives 10000,
	                    // shown as "10000us".
	                    time_in_us = BitConverter.ToUInt32(twoEquals, 0);
	                    retValue.ProcessingTime = time_in_us.ToString() + "us";
	                }
	                else
	                {
	                    // The microsecond value is asked for first. If the HAL answers with the
	                    // same PARAMETER status and value 34 that CheckSuccess handles below, the
	                    // millisecond value is read instead.
	                    hal_status = CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.MEASURED_FRAME_DELAY_TIME_US, out processingTime);
	                    if (hal_status.Equals(BraviNor.Error_CompCode.PARAMETER, (BraviNor.Error_Param)34))
	                    {
	                        CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.MEASURED_FRAME_DELAY_TIME_MS, out processingTime);
	                        // ProcessingTime always carries its unit as a suffix, "ms" here and
	                        // "us" otherwise. Consumers must parse the suffix rather than assume
	                        // one unit.
	                        retValue.ProcessingTime = processingTime.ToString() + "ms";
	                    }
	                    else
	                    {
	                        retValue.ProcessingTime = processingTime.ToString() + "us";
	                    
	                    }
	                }
				}
            }
            else if (status.Equals(BraviNor.Error_CompCode.PARAMETER, (BraviNor.Error_Param)34))
            {
                // A status of component PARAMETER with parameter value 34 is not thrown. Status
                // stays -1, the message is the status text and the millisecond delay is attached.
                // The calling method then goes on with its next statement, as it does after a
                // success.
                int processingTime;
                CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.MEASURED_FRAME_DELAY_TIME_MS, out processingTime);
                retValue.ProcessingTime = processingTime.ToString() + "ms";
            }
            else if (status.Equals(BraviNor.Error_CompCode.PERSISTENT, BraviNor.palMifare.Error.NERR_INVALIDARG))
            {
                // The PERSISTENT errors in these branches are also returned rather than thrown.
                // Status stays -1 and one line of explanation is appended after a newline, for
                // example the status text followed by "\nInvalid Argument". The calling method
                // then carries on with its next step.
                retValue.ErrorMessage = retValue.ErrorMessage + "\nInvalid Argument";
            }
            else if (status.Equals(BraviNor.Error_CompCode.PERSISTENT, BraviNor.palMifare.Error.NERR_PARITY))
            {
                retValue.ErrorMessage = retValue.ErrorMessage + "\nParity OR CRC Error";
            }
            else if (status.Equals(BraviNor.Error_CompCode.PERSISTENT, BraviNor.palMifare.Error.NERR_COUNTER))
            {
                retValue.ErrorMessage = retValue.ErrorMessage + "\nCounter Overflow";
            }
            else if (status.Equals(BraviNor.Error_CompCode.PERSISTENT, BraviNor.palMifare.Error.NERR_CUSTOM))
            {
                retValue.ErrorMessage = retValue.ErrorMessage + "\n1.5V Sensor Triggered";
            }
            else if (status.Equals(BraviNor.Error_CompCode.PERSISTENT, BraviNor.palMifare.Error.NERR_CUSTOM1))
            {
                retValue.ErrorMessage = retValue.ErrorMessage + "\nNo valid page for\nprotected memory element";
            }
            else if (status.Equals(BraviNor.Error_CompCode.PERSISTENT, BraviNor.palMifare.Error.NERR_CUSTOM2))
            {
                retValue.ErrorMessage = retValue.ErrorMessage + "\nHV Error";
            }
            else if (status.Equals(BraviNor.Error_CompCode.PERSISTENT, BraviNor.palMifare.Error.NERR_CUSTOM3))
            {
                retValue.ErrorMessage = retValue.ErrorMessage + "\nMute Mode";
            }
            else
            {
                int processingTime;
                CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.MEASURED_FRAME_DELAY_TIME_US, out processingTime);
                
                // Every other failing status ends here. The thrown Ntagi2cException carries the
                // same text as ErrorMessage above, and each public method catches it and returns
                // Status -1 with that text.
                throw ntagex;
            }

            return retValue;
        }
        /// <summary>
		/// This method is to reset the NTAG 413 DNA log vars. 
		/// </summary>
		/// <param name="None">
		/// None
		/// </param>
        private void Reset_NTAG_Log_vars()
        {
            // Step 1 is set and steps 2 to 4, including the ENC flag, are cleared, leaving only
            // step 1 set.
            CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step1 = true;
            CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step2 = false;
            CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step3 = false;
            CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step3_ENC = false;
            CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step4 = false;
        }
		/// <summary>
		/// This method is to rest the NTAG current Transactions to SL1_DECR. 
		/// </summary>
		/// <param name="None">
		/// None
		/// </param>
        private void Reset_NTAG_Current_Transaction()
        {
            // Called from the NTAG 413 and 424 authentication and SetConfiguration catches.
            CommObjects.Instance.ntag_current_transaction = NTAG_CURRENT_TRANSACTION.SL1_DECR;
        }


    }
}
