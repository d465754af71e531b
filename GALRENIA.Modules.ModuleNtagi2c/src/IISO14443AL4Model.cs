using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleNtagi2c
{
	/// <summary>
	/// Layer 4 counterpart: activation and ATS commands plus the parts of an ISO 7816 APDU picked
	/// from lists.
	/// </summary>
	public interface IISO14443AL4Model
	{
		/// <summary>
		/// Gets the GetATS command.
		/// </summary>
		ICommand GetATSCommand { get; }

		/// <summary>
		/// Gets the PPS command.
		/// </summary>
		ICommand PPSCommand { get; }

		/// <summary>
		/// Gets the ActivateCard command.
		/// </summary>
		ICommand ActivateCardCommand { get; }

		/// <summary>
		/// Gets the Deselect command.
		/// </summary>
		ICommand DeselectCommand { get; }

		/// <summary>
		/// Gets the Exchange command.
		/// </summary>
		ICommand ExchangeCommand { get; }


		/// <summary>
		/// Gets the ActivateIdleGetATS command.
		/// </summary>
		ICommand ActivateIdleGetATSCommand { get; }

		/// <summary>
		/// Gets the ActivateWakeupGetATS command.
		/// </summary>
		ICommand ActivateWakeupGetATSCommand { get; }



		/// <summary>
		/// Nullable so a bound three-state checkbox can also report an undecided state.
		/// </summary>
		bool? UseData { get; set; }
		bool? UseLe { get; set; }

		/// <summary>
		/// Each list maps a display label to the byte it sends; its Selected partner holds the
		/// chosen pair, and an unset pair yields null and zero.
		/// </summary>
		Dictionary<string, byte> CLA { get; set; }
		KeyValuePair<string, byte> SelectedCLA { get; set; }

		Dictionary<string, byte> INS { get; set; }
		KeyValuePair<string, byte> SelectedINS { get; set; }

		Dictionary<string, byte> P1 { get; set; }
		KeyValuePair<string, byte> SelectedP1 { get; set; }

		Dictionary<string, byte> P2 { get; set; }
		KeyValuePair<string, byte> SelectedP2 { get; set; }

		Dictionary<string, byte> Lc { get; set; }
		KeyValuePair<string, byte> SelectedLc { get; set; }

		ObservableCollection<string> DataList { get; set; }
		string SelectedData { get; set; }
		MaskType DataMask { get; set; }

		Dictionary<string, byte> Le { get; set; }
		KeyValuePair<string, byte> SelectedLe { get; set; }

		/// <summary>
		/// Gets the Cmd_7816_ExchangeDataCommand command.
		/// </summary>
		ICommand Cmd_7816_ExchangeDataCommand { get; }
	}
}
