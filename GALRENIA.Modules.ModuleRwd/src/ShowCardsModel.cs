/*
 * Runs card detection on a BackgroundWorker whose DoWork handler is the mediator's Detect method,
 * and shows each round it reports by replacing the bound DetectedCards and Info collections. Start
 * is allowed only while the worker is idle, the "RwdProvider" provider accepts commands and
 * NewProfileModel reports no open reader. Stop is allowed only while the worker runs and no cancel
 * is pending. When the worker completes, the command state is requeried so both buttons update.
 * Execute, Serialize and Deserialize do nothing, so no page state is kept.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// The "Show Cards" page: StartDetection runs the card detector on a background worker and
    /// shows each round's cards; StopDetection ends it.
    /// </summary>
    public class ShowCardsModel : BaseModel, IShowCardsModel
    {
        /// <summary>
        /// Kept so CanStartDetection can resolve NewProfileModel each time it is asked.
        /// </summary>
        private readonly IUnityContainer m_container;
        private readonly IProvider m_provider;
        /// <summary>
        /// One worker for the page's lifetime; it is reused for every start after the previous run
        /// completes.
        /// </summary>
        private readonly BackgroundWorker m_worker = new BackgroundWorker();

        private ObservableCollection<string> m_detectedCards = new ObservableCollection<string>();
        private ObservableCollection<string> m_info = new ObservableCollection<string>();

        private RelayCommand m_startDetection;
        private RelayCommand m_stopDetection;

        public ShowCardsModel(IUnityContainer container, ICardDetectorMediator cardDetectorMediator)
            : base("Show Cards", container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("RwdProvider");

            m_worker.WorkerReportsProgress = true;
            m_worker.WorkerSupportsCancellation = true;
            // Cancellation is cooperative: CancelAsync only sets CancellationPending, so
            // StopDetection takes effect only as far as Detect checks that flag.
            m_worker.DoWork += cardDetectorMediator.Detect;
            // Progress arrives on the thread that started the worker, the UI thread.
            m_worker.ProgressChanged += (sender, e) =>
                {
                    // UserState is cast directly, so a progress report carrying any other type of
                    // state throws InvalidCastException here.
                    var round = (CardDetectorMediator.ShowCardsRound)e.UserState;
                    // Fresh collections are built for each round instead of editing the old ones,
                    // so the setters raise change notification and the view shows exactly the
                    // latest round.
                    DetectedCards = new ObservableCollection<string>(round.UIDs);
                    Info = new ObservableCollection<string>(round.Info);
                };
            // IsBusy turns false without any user input, so the requery is forced here to make
            // Start and Stop re-check whether they can run.
            m_worker.RunWorkerCompleted += (sender, e) => CommandManager.InvalidateRequerySuggested();
        }

        public ObservableCollection<string> DetectedCards
        {
            get { return m_detectedCards; }
            set
            {
                m_detectedCards = value;
                Notify("DetectedCards");
            }
        }

        public ObservableCollection<string> Info
        {
            get { return m_info; }
            set
            {
                m_info = value;
                Notify("Info");
            }
        }

        public ICommand StartDetection
        {
            get
            {
                // Created once on first read. RunWorkerAsync throws if the worker is already busy;
                // CanStartDetection checks IsBusy to rule that out.
                return m_startDetection ?? (m_startDetection = new RelayCommand(arg => m_worker.RunWorkerAsync(), CanStartDetection));
            }
        }

        public ICommand StopDetection
        {
            get
            {
                // Requires IsBusy and no pending cancel, so Stop greys out after one click and
                // stays so until the run ends.
                return m_stopDetection ?? (m_stopDetection = new RelayCommand(arg => m_worker.CancelAsync(), arg => m_worker.IsBusy && !m_worker.CancellationPending));
            }
        }

        /// <summary>
        /// Detection needs an open reader, as the MICORE commands do.
        /// </summary>
        private bool CanStartDetection(object arg)
        {
            // Start is allowed only when ReaderOpen is false on the NewProfileModel the container
            // returns. That model is resolved on every call, so the result follows its current
            // state.
            return !m_worker.IsBusy && m_provider.CanExecuteRwdCommand() && !m_container.Resolve<NewProfileModel>().ReaderOpen;
        }

        public override void Execute()
        {
        }

        /// <summary>
        /// Nothing of this page is written to or read from the stream.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }
    }
}
