using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using ActionService;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// Finds the ISO14443A cards in the field, round after round until the worker is cancelled:
    /// each round resets the field, then activates one idle card after the other and halts it,
    /// until no further card answers. A round is reported as ReportProgress(0, ShowCardsRound).
    /// </summary>
    public class CardDetectorMediator : ICardDetectorMediator
    {
        /// <summary>
        /// The UIDs (hex) found in one round, and one info line per card.
        /// </summary>
        public class ShowCardsRound
        {
            public List<string> UIDs = new List<string>();
            public List<string> Info = new List<string>();
        }

        // More cards than the anticollision of one round is asked for.
        private const int MaxCardsPerRound = 16;

        public void Detect(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            var service = new ActionService.ActionService();
            IRwdDao rwdService = service;
            IIsoLayersDao isoService = service;

            try
            {
                while (!worker.CancellationPending)
                {
                    var round = new ShowCardsRound();
                    var reset = new RwdData();
                    reset.ArgumentMap.Add("DisableLoging", new List<object>() { true, typeof(bool) });
                    if (rwdService.RFReset(reset).Status == 0)
                    {
                        for (var n = 0; n < MaxCardsPerRound; n++)
                        {
                            var activate = new IsoLayersData();
                            activate.ArgumentMap.Add("DisableLoging", new List<object>() { true, typeof(bool) });
                            var card = isoService.ActivateIdle(activate);
                            if (card.Status != 0)
                                break;

                            var uid = HexStringConverter.ByteArrayToString2((byte[])card.ArgumentMap["UID"][0], MaskType.Hex);
                            // A card that answers again was not halted: the round is complete.
                            if (round.UIDs.Contains(uid))
                                break;
                            round.UIDs.Add(uid);
                            round.Info.Add(string.Format("UID: {0}  ATQA: {1}  SAK: {2:X2}", uid, card.ArgumentMap["ATQA"][0], card.ArgumentMap["SAK"][0]));
                            isoService.HaltA(new IsoLayersData());
                        }
                    }
                    worker.ReportProgress(0, round);
                    Thread.Sleep(500);
                }
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                SingletonLogger.Instance.Error("Exception Message : " + ex.Message);
            }
        }
    }
}
