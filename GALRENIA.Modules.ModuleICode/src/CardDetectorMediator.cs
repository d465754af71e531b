/*
 * Runs card detection and inventory reads as BackgroundWorker DoWork handlers. Each handler turns
 * on security-challenge mode, then loops: it switches the reader to ISO15693 and runs one pass,
 * either replacing the inventory model's card collection or reading one byte from detected cards.
 * The loop stops only when cancellation is requested or an exception escapes. On cancel the
 * handler turns security-challenge mode off, switches back to TYPE_A and sets e.Cancel. The
 * finally block turns the mode off on every exit, so on cancel Stop_sc runs twice.
 */
using System;

using System.Collections.Generic;
using System.ComponentModel;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Log;
using GALRENIA.Modules.ModuleRwd;

namespace GALRENIA.Modules.ModuleICode
{
    public class CardDetectorMediator : ICardDetectorMediator
    {
        private ICodeInventoryModel m_iCodeInventoryModel;
        /// <summary>
        /// Byte from the most recent inventory read. It is written on each ReadDetected pass.
        /// </summary>
        private byte cardData;

        private readonly IUnityContainer m_container;
        /// <summary>
        /// The list searched by CheckUIDExists. DetectTypeISO15693 uses a local variable with the
        /// same name, so detection passes do not fill this field.
        /// </summary>
        public List<ICodeInventoryData> detectedCards = new List<ICodeInventoryData>();

        /// <summary>
        /// Request that Detect sends on every detection pass. ReadDetected takes its request from
        /// e.Argument instead.
        /// </summary>
        public ICodeData sendData = new ICodeData();

        public CardDetectorMediator(ICodeInventoryModel iCodeInventoryModel, IUnityContainer container)
        {
            m_iCodeInventoryModel = iCodeInventoryModel;
            m_container = container;
        }

        /// <summary>
        /// If sender is not a BackgroundWorker, worker is null and the first cancellation check
        /// throws. The catch below logs that exception.
        /// </summary>
        public void Detect(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            CardDetector detector = new CardDetector(m_container);
            CardTypeBData cardInvResult = new CardTypeBData();

            List<string> detectedIDs = new List<string>();

            try
            {
                ChangeL3(detector);

                // When applying the protocol fails and no cancel is pending, the loop tries again
                // at once with no delay.
                while (true)
                {
                    cardInvResult = detector.ApplyProtocol(CardType.TYPE_ISO15693);

                    if (cardInvResult.Status == 0)
                    {
                        DetectTypeISO15693(detector);
                        // Cancellation is checked only after a full detection pass, so a pending
                        // cancel waits for the current pass to finish.
                        if (worker.CancellationPending)
                        {
                            RevertL3(detector);
                            cardInvResult = detector.ApplyProtocol(CardType.TYPE_A);
                            e.Cancel = true;
                            break;
                        }
                        detectedIDs.Clear();
                    }
                    else if (worker.CancellationPending)
                    {
                        RevertL3(detector);
                        cardInvResult = detector.ApplyProtocol(CardType.TYPE_A);
                        e.Cancel = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged. The finally block still turns security-challenge
                // mode off.
                SingletonLogger.Instance.Error("Exception Message : " + ex.Message);
            }
            finally
            {
                RevertL3(detector);
            }
        }

        /// <summary>
        /// Each pass installs a new ObservableCollection instead of changing the old one. Cards
        /// missing from this pass drop out of the view, and anything bound to the old instance sees
        /// the replacement only through the property setter.
        /// </summary>
        private void DetectTypeISO15693(CardDetector detector)
        {
            List<ICodeInventoryData> detectedCards = detector.DetectCardTypeISO15693(sendData);


            m_iCodeInventoryModel.ICodeInventoryContainer = new System.Collections.ObjectModel.ObservableCollection<ICodeInventoryData>(detectedCards);

        }

        /// <summary>
        /// Linear scan with exact, case-sensitive string comparison of UIDs.
        /// </summary>
        private bool CheckUIDExists(string sUID)
        {
            foreach (var item in detectedCards)
            {
                if (item.UID == sUID)
                    return true;
            }
            return false;
        }

        public void ReadDetected(object sender, DoWorkEventArgs e)
        {
            // If e.Argument is not an ICodeData, sendData is null and the first read throws. The
            // catch below then returns silently.
            ICodeData sendData = (e.Argument) as ICodeData;
            BackgroundWorker worker = sender as BackgroundWorker;
            CardDetector detector = new CardDetector(m_container);
            CardTypeBData cardInvResult = new CardTypeBData();

            List<string> detectedIDs = new List<string>();

            try
            {
                ChangeL3(detector);

                while (true)
                {
                    cardInvResult = detector.ApplyProtocol(CardType.TYPE_ISO15693);
                    if (cardInvResult.Status == 0)
                    {
                        DetectedInventoryRead(detector, sendData);
                        if (worker.CancellationPending)
                        {
                            RevertL3(detector);
                            cardInvResult = detector.ApplyProtocol(CardType.TYPE_A);
                            e.Cancel = true;
                            break;
                        }
                        detectedIDs.Clear();
                    }
                    else if (worker.CancellationPending)
                    {
                        RevertL3(detector);
                        cardInvResult = detector.ApplyProtocol(CardType.TYPE_A);
                        e.Cancel = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions end the read loop without logging. The finally block still runs.
                return;
            }
            finally
            {
                RevertL3(detector);
            }
        }

        private void DetectedInventoryRead(CardDetector detector, ICodeData sendData)
        {
            cardData = detector.DetectedCardInvRead(sendData);
        }

        #region SecurityChallenge

        private void ChangeL3(CardDetector detector)
        {
            detector.Start_sc();
        }

        private void RevertL3(CardDetector detector)
        {
            detector.Stop_sc();
        }

        #endregion SecurityChallenge
    }
}
