using System;

namespace ActionService
{
	/// <summary>
	/// Helper class providing access to the current data source.
	/// </summary>
	public static class DataAccess
	{
        /// <summary>
        /// Get the Rwd Data Access Object.
        /// </summary>
		public static IRwdDao RwdDao
		{
			// Each getter asks its factory again on every read; whether the same object comes back
			// depends on the factory.
			get { return s_RwdFactory.RwdDao; }
		}

        /// <summary>
        /// Get the Sam Data Access Object.
        /// </summary>
		public static ISamDao SamDao
		{
			get { return s_SamFactory.SamDao; }
		}
        
        /// <summary>
        /// Get the Mfp Data Access Object.
        /// </summary>
		public static IMfpDao MfpDao
		{
			get { return s_MfpFactory.MfpDao; }
		}

        /// <summary>
        /// Get the Mfc Data Access Object.
        /// </summary>
		public static IMfcDao MfcDao
		{
			get { return s_MfcFactory.MfcDao; }
		}

        /// <summary>
        /// Get the Ulc Data Access Object.
        /// </summary>
		public static IUlcDao UlcDao
		{
			get { return s_UlcFactory.UlcDao; }
		}

        /// <summary>
        /// Get the ICode Data Access Object.
        /// </summary>
        public static IICodeDao ICodeDao
        {
            get { return s_ICodeFactory.ICodeDao; }
        }

        /// <summary>
        /// Get the Ntagi2c Data Access Object.
        /// </summary>
        public static INtagi2cDao Ntagi2cDao
        {
            get { return s_Ntagi2cFactory.Ntagi2cDao; }
        }
        /// <summary>
        /// Get the Des Data Access Object.
        /// </summary>
		public static IDesDao DesDao
		{
			get { return s_DesFactory.DesDao; }
		}

        /// <summary>
        /// Get the TypeB Data Access Object.
        /// </summary>
        public static ITypeBDao TypeBDao
        {
            get { return s_TypeBFactory.TypeBDao; }
        }

        /// <summary>
        /// Get the ISO15693 Data Access Object
        /// </summary>
        public static IISO15693Dao ISO15693Dao
        {
            get { return s_ISO15693Factory.ISO15693Dao; }
        }
        /// <summary>
        /// Get the ISO14443-4 card implementation Data Access Object
        /// </summary>
        public static IIsoLayersDao IsoLayersDao
        {
            get { return s_IsoLayersFactory.IsoLayersDao; }
        }
        /// <summary>
        /// Get the EPC UID caps Data Access Object
        /// </summary>
        public static IEPCUIDDao EPCUIDDao
        {
            get { return s_EPCUIDFactory.EPCUIDDao; }
        }

        /// <summary>
        /// Get the IDentity Data Access Object
        /// </summary>
        public static IIdentityDao IdentityDao
        {
            get { return s_IdentityFactory.IdentityDao; }
        }

		/// <summary>
		/// Static readonly initializers run in textual order before first use of the class, so
		/// every factory is resolved once, together, on first access to any property. If a lookup
		/// throws, the type initializer fails and every later access throws
		/// TypeInitializationException.
		/// </summary>
		private static readonly DaoFactory s_RwdFactory = DaoFactories.GetFactory("Rwd");
		private static readonly DaoFactory s_SamFactory = DaoFactories.GetFactory("Sam");
		private static readonly DaoFactory s_MfpFactory = DaoFactories.GetFactory("Mfp");
		private static readonly DaoFactory s_MfcFactory = DaoFactories.GetFactory("Mfc");
		private static readonly DaoFactory s_UlcFactory = DaoFactories.GetFactory("Ulc");
		private static readonly DaoFactory s_DesFactory = DaoFactories.GetFactory("Des");
        private static readonly DaoFactory s_TypeBFactory = DaoFactories.GetFactory("TypeB");
        private static readonly DaoFactory s_ISO15693Factory = DaoFactories.GetFactory("ISO15693");
        private static readonly DaoFactory s_IsoLayersFactory = DaoFactories.GetFactory("IsoLayers");
        private static readonly DaoFactory s_EPCUIDFactory = DaoFactories.GetFactory("EPCUID");
        /// <summary>
        /// The lookup keys are plain strings matched by DaoFactories, so their spelling and case
        /// must match what it registers, which is why this key is "ICODE" while the property is
        /// ICodeDao.
        /// </summary>
        private static readonly DaoFactory s_ICodeFactory = DaoFactories.GetFactory("ICODE");
        /// <summary>
        /// The key "NTAG" differs from the property name Ntagi2cDao; renaming the property must not
        /// change this key.
        /// </summary>
        private static readonly DaoFactory s_Ntagi2cFactory = DaoFactories.GetFactory("NTAG");
        /// <summary>
        /// The key keeps the mixed case "IDentity" as written.
        /// </summary>
        private static readonly DaoFactory s_IdentityFactory = DaoFactories.GetFactory("IDentity");
    }
}
