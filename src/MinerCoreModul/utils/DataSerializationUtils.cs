/*
 * Converts objects to and from JSON text with DataContractJsonSerializer over a UTF-8 memory
 * stream, using the runtime type of the passed object to choose the contract. Any exception is
 * swallowed: ObjectFromJson then leaves dict as it was, and ObjectToJson returns an empty string.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Json;

namespace MinerCoreModul.utils
{
    public class DataSerializationUtils
    {
        public static void ObjectFromJson<TObject>(string jsonData, ref TObject dict)
        {
            try
            {
                MemoryStream stream = new MemoryStream();
                byte[] jsonBytes = System.Text.UTF8Encoding.UTF8.GetBytes(jsonData);
                stream.Write(jsonBytes, 0, jsonBytes.Length);
                // dict must already hold an instance, because its runtime type picks the contract;
                // a null dict fails and stays null.
                DataContractJsonSerializer ser = new DataContractJsonSerializer(dict.GetType());

                stream.Position = 0;
                dict = (TObject)ser.ReadObject(stream);
            }
            catch (Exception e)
            {              
            }
        }

        public static string ObjectToJson<TObject>(TObject obj)
        {
            try
            {
                MemoryStream stream = new MemoryStream();
                DataContractJsonSerializer ser = new DataContractJsonSerializer(obj.GetType());

                ser.WriteObject(stream, obj);
                stream.Position = 0;
                StreamReader sr = new StreamReader(stream);
                string result = sr.ReadToEnd();

                return result;
            }
            catch (Exception e)
            {
                return "";
            }
        }
    }
}
