using System;
using System.Runtime.InteropServices;

namespace BraviNor.palEpcUid {
    /// <summary>
    /// Class containing all available Functions.
    /// </summary>
    public class Sw : palEpcUid.Generic {
        /// <summary>
        /// C# representation of the DataParams_t structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t {
            /// <summary>
            /// With Pack = 1, field order and sizes must match the native structure byte for byte.
            /// Adding, removing or reordering fields shifts every offset the native code reads.
            /// </summary>
            public ushort Id;                                                                 /**< Layer ID for this component, NEVER MODIFY! */
            public IntPtr pHalDataParams;                                                     /**< Pointer to the parameter structure of the underlying layer.*/
            public byte bUidValid;
            public byte bLabelType;
            public byte bMaskBitLength;
            public LabelInfoBuffer LabelInfo;
            /// <summary>
            /// Size = IDD_LENGTH reserves a 19-byte inline buffer. Only its first byte is named.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = IDD_LENGTH)]
            [System.Runtime.CompilerServices.UnsafeValueType]
            public struct LabelInfoBuffer {
                public byte FixedElementField;
            }
        }

        /// <summary>
        /// .NET DataParams representation. Each SW instance has a member of this type.
        /// </summary>
        private palEpcUid.Sw.DataParams_t[] m_DataParamsInt;

        /// <summary>
        /// Get or set the .NET DataParams representation of this instances DataParams.
        /// </summary>
        public palEpcUid.Sw.DataParams_t DataParams {
            // Returns a copy of the struct. Changing a field needs the whole value to be assigned
            // back through the setter, which writes into the pinned array the native side sees.
            get { return this.m_DataParamsInt[0];  }
            set { this.m_DataParamsInt[0] = value;  }
        }

        /// <summary>
        /// Construct a new <see cref="Sw"/> instance.
        /// </summary>
        public Sw() {
            // A one-element array is used so that the struct has a heap location that can be
            // pinned and handed to native code.
            this.m_DataParamsInt = new palEpcUid.Sw.DataParams_t[1];
            // The pin keeps the address fixed for the instance's lifetime, so the native side can
            // hold on to it across calls.
            this.m_pDataParamsInt = GCHandle.Alloc(this.m_DataParamsInt, GCHandleType.Pinned);
        }

        /// <summary>
        /// Destruct an instance of <see cref="Sw"/>.
        /// </summary>
        ~Sw() {
            // Free on an unallocated handle throws, so check before releasing the pin.
            if (this.m_pDataParamsInt.IsAllocated)
                this.m_pDataParamsInt.Free();
        }

        /// <summary>
        /// Initialise this layer.
        /// </summary>
        /// <param name="pHal">Initialized <see cref="Hal.Generic"/> instance.</param>
        /// <returns>
        /// <pre>
        /// PH_COMP_EPC_UID | PH_ERR_SUCCESS
        /// PH_COMP_EPC_UID | PH_ERR_INVALID_PARAMETER
        /// </pre>
        /// </returns>
        public Status_t Init(Hal.Generic pHal) {
            // The managed struct size is passed so the native side can compare it with its own
            // layout. A null pHal throws before the call is made.
            return (Status_t)phpalEpcUid_Sw_Init(ref this.m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(palEpcUid.Sw.DataParams_t)), pHal.m_pDataParams);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phpalEpcUid_Sw_Init")]
        private static extern /*PH_COMP_EPC_UID*/ UInt16 phpalEpcUid_Sw_Init(ref palEpcUid.Sw.DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams);
    }
}
