/*
 * Declares an abstract source of data-access objects with one read-only property per area, so
 * callers ask one factory for every DAO and a concrete subclass decides which implementation each
 * property returns.
 */
namespace ActionService {
    public abstract class DaoFactory {
        public abstract IRwdDao RwdDao { get; }
        public abstract ISamDao SamDao { get; }
        public abstract IMfpDao MfpDao { get; }
        public abstract IMfcDao MfcDao { get; }
        public abstract IUlcDao UlcDao { get; }
        public abstract IDesDao DesDao { get; }
        public abstract ITypeBDao TypeBDao { get; }
        public abstract IISO15693Dao ISO15693Dao { get; }
        public abstract IIsoLayersDao IsoLayersDao { get; }
        public abstract IEPCUIDDao EPCUIDDao { get; }
        public abstract IICodeDao ICodeDao { get; }
        public abstract INtagi2cDao Ntagi2cDao { get; }
        public abstract IIdentityDao IdentityDao { get; }
    }
}
