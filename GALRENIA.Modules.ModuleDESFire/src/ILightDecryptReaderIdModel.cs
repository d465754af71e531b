/*
 * Pairs the lower-case cmd_DecryptReaderId command with a diversification flag and the
 * DiversificationText, TmacCounter, EncRmacReaderId, UidText and LastTranId strings.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface ILightDecryptReaderIdModel
  {
    ICommand cmd_DecryptReaderId { get; }

    bool? IsDiversificationChecked { get; set; }
    string DiversificationText { get; set; }
    string TmacCounter { get; set; }
    string EncRmacReaderId { get; set; }
    string UidText { get; set; }
    string LastTranId { get; set; }

  }
}
