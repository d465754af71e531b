/*
 * Pairs a contact reader with a no-SAM reader, opening and closing them together and returning
 * both results as one pair: the contact result as key and the no-SAM result as value. The fields
 * take the reader instances from the CommObjects singleton, and a successful open of both records
 * the combined reader kind there.
 */
using System.Collections.Generic;

namespace ActionService
{
    public class ContactAndContactlessReaderStack : IContactAndContactLessReaderStack
    {
        ContactReader m_ContactReader = CommObjects.Instance.ContactReader;
        NoSam m_NoSam =  CommObjects.Instance.NoSam;
        SamNoX m_NoX = CommObjects.Instance.SamNoX;
        public ContactAndContactlessReaderStack()
        {
            // Any new stack resets the shared PCSC reader selection to this marker.
            CommObjects.Instance.m_SelectedPCSCReader = "Not Used";       
        }

        public KeyValuePair<RwdData, RwdData>
        OpenReader(KeyValuePair<RwdData, RwdData> data)
        {
            RwdData pcscdata = data.Key;
            RwdData samdata = data.Value;
            RwdData tempPCSCdata = new RwdData();
            RwdData tempSAMdata = new RwdData();

            // Open the nosam reader
            tempSAMdata = m_NoSam.OpenReader(samdata);

            //Open the contact reader
            tempPCSCdata = m_ContactReader.OpenReader(pcscdata);

            // Both opens have already run, so a no-SAM failure does not stop the contact open. A
            // status of -1 from either returns the pair at once. Only when both report 0 is
            // cl_reader set; any other status leaves it unchanged.
            if (tempSAMdata.Status == -1)
            {
                return new KeyValuePair<RwdData, RwdData>(tempPCSCdata, tempSAMdata);
            }
            else
            {
                if (tempPCSCdata.Status == -1)
                {
                    return new KeyValuePair<RwdData, RwdData>(tempPCSCdata, tempSAMdata);
                }
                else
                {
                    if (tempSAMdata.Status == 0 && tempPCSCdata.Status == 0)
                    {
                        CommObjects.Instance.cl_reader = CL_READER.ContactLess_and_PCSC_Reader;
                    }
                }
            }
            return new KeyValuePair<RwdData, RwdData>(tempPCSCdata, tempSAMdata);
        }

        public KeyValuePair<RwdData, RwdData>
        CloseReader(KeyValuePair<RwdData, RwdData> data)
        {
            RwdData pcscdata = data.Key;
            RwdData samdata = data.Value;
            RwdData tempPCSCdata = new RwdData();
            RwdData tempSAMdata = new RwdData();
            // Close the contact reader
            tempPCSCdata = m_ContactReader.CloseReader(pcscdata);
            //Close the nosam reader
            tempSAMdata = m_NoSam.CloseReader(samdata);
            // Contact closes before no-SAM, the reverse of the open order; neither status is
            // checked.
            return new KeyValuePair<RwdData, RwdData>(tempPCSCdata, tempSAMdata);
        }
    }
}
