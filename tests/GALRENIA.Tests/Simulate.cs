using System;
using System.Collections.Generic;
using System.Linq;
using ActionService;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ProfileManager;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// What the card tests share: the Simulate reader opened the way the profile manager opens it,
    /// the card activated as the toolbars do, and the argument maps the models build. The reader is
    /// one shared singleton, so the tests that use it run in the "Reader" collection.
    /// </summary>
    internal static class Simulate
    {
        /// <summary>
        /// The Simulate reader whose User field puts the named card in its field.
        /// </summary>
        public static string Reader(string card)
        {
            return "Simulate IP:localhost, Port:0, User:" + card;
        }

        /// <summary>
        /// As the profile manager does: the reader list, then the Simulate reader with the card.
        /// The request returned closes it again.
        /// </summary>
        public static RwdData Open(string card)
        {
            CommObjects.Instance.NoSam.GetReaderList(new RwdData());
            RwdData reader = Args<RwdData>("SelectedReader", Reader(card));
            RwdData opened = CommObjects.Instance.NoSam.OpenReader(reader);
            Assert.True(opened.Status == 0, opened.ErrorMessage);
            return reader;
        }

        /// <summary>
        /// An argument map of name and value pairs, each value with its type (a null is no bytes).
        /// </summary>
        public static T Args<T>(params object[] nameValue) where T : new()
        {
            T data = new T();
            IDictionary<string, IList<object>> map = ((dynamic)data).ArgumentMap;
            for (int i = 0; i < nameValue.Length; i += 2)
                map.Add((string)nameValue[i], new List<object> { nameValue[i + 1], nameValue[i + 1] == null ? typeof(byte[]) : nameValue[i + 1].GetType() });
            return data;
        }

        /// <summary>
        /// A module Provider's command table, the field its InitProvider fills: command name -> the
        /// ActionService call. (Its history entry needs the main window, so tests take the table.)
        /// </summary>
        public static Dictionary<string, Func<T, T>> Commands<T>(object provider, string field)
        {
            return (Dictionary<string, Func<T, T>>)provider.GetType()
                .GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(provider);
        }

        /// <summary>
        /// A call that succeeded.
        /// </summary>
        public static T Ok<T>(T result)
        {
            dynamic data = result;
            Assert.True((int)data.Status == 0, (string)data.ErrorMessage);
            return result;
        }

        /// <summary>
        /// The named result of a call that succeeded.
        /// </summary>
        public static object Out(dynamic result, string name)
        {
            return Ok(result).ArgumentMap[name][0];
        }

        /// <summary>
        /// The reader HAL the service holds, to look at its settings.
        /// </summary>
        public static BraviNor.Hal.Generic Hal()
        {
            return (BraviNor.Hal.Generic)typeof(CommObjects)
                .GetField("m_hal", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(CommObjects.Instance);
        }

        /// <summary>
        /// The bytes first, first + 1, ... (count of them).
        /// </summary>
        public static byte[] Bytes(int first, int count)
        {
            return Enumerable.Range(first, count).Select(b => (byte)b).ToArray();
        }

        /// <summary>
        /// The reader module's Field Reset.
        /// </summary>
        public static void RFReset()
        {
            ((IRwdDao)new ActionService.ActionService()).RFReset(new RwdData());
        }

        /// <summary>
        /// Field reset and Activate Idle, as the toolbars and the check models do.
        /// </summary>
        public static IsoLayersData ActivateIdle()
        {
            RFReset();
            IsoLayersData idle = ((IIsoLayersDao)new ActionService.ActionService()).ActivateIdle(Args<IsoLayersData>("DisableLoging", false));
            Assert.True(idle.Status == 0, idle.ErrorMessage);
            return idle;
        }

        /// <summary>
        /// RATS and PPS with the check models' parameters; the map then serves the layer-4 exchanges.
        /// </summary>
        public static IsoLayersData ActivateCard()
        {
            IsoLayersData request = Args<IsoLayersData>("Fsdi", (byte)0x08, "Cid", (byte)0x00, "Dri", (byte)0x00, "Dsi", (byte)0x00,
                "OPTION", (byte)0x01, "RXCRC", true, "TXCRC", true, "NoOfBits", (byte)0x00);
            Assert.Equal(0, ((IIsoLayersDao)new ActionService.ActionService()).ActivateCard(request).Status);
            return request;
        }
    }

    /// <summary>
    /// A test class whose tests open the Simulate reader, closed again after each test.
    /// </summary>
    public abstract class SimulateReaderTest : IDisposable
    {
        private RwdData m_reader;

        /// <summary>
        /// The Simulate reader with the card, as the profile manager opens it.
        /// </summary>
        protected virtual void Open(string card)
        {
            m_reader = Simulate.Open(card);
        }

        public virtual void Dispose()
        {
            if (m_reader != null)
                CommObjects.Instance.NoSam.CloseReader(m_reader);
        }
    }

    /// <summary>
    /// The profile manager's model with the two profiles it opens readers for, driven as its
    /// dialog drives it.
    /// </summary>
    internal sealed class ProfileDialog
    {
        private sealed class NewProfile : INewProfileModel
        {
            public bool ReaderOpen { get; set; }
            public bool DownloadMifareKeys { get; set; }
        }

        private sealed class NewProfileSam : INewProfileSamModel
        {
            public bool ReaderOpen { get; set; }
        }

        public readonly INewProfileModel ReaderProfile = new NewProfile();
        public readonly INewProfileSamModel SamProfile = new NewProfileSam();
        public readonly ProfileModel Model;

        public ProfileDialog(IEventAggregator eventAggregator)
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterInstance<INewProfileModel>(ReaderProfile);
            container.RegisterInstance<INewProfileSamModel>(SamProfile);
            Model = new ProfileModel(container, eventAggregator);
        }

        /// <summary>
        /// Refresh the lists of the readers chosen, choose them and OK.
        /// </summary>
        public void Open(string contactlessReader, string samReader = null)
        {
            if (contactlessReader != null)
                Model.ContactlessRefreshReaderListCommand.Execute(null);
            if (samReader != null)
                Model.RefreshReaderListCommand.Execute(null);
            Model.ContactlessSelectedItem = contactlessReader;
            Model.SelectedItem = samReader;
            Assert.True(Model.OpenInterfaceCommand.CanExecute(null));
            Model.OpenInterfaceCommand.Execute(null);
        }

        public void Close()
        {
            Model.CloseInterfaceCommand.Execute(null);
        }
    }
}
