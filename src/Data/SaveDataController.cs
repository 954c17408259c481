/*
 * Saves and loads game slots through a StorageComponent that completes its work later: public
 * calls record what to do and request an operation, and when the component raises Complete the
 * matching private handler does the file work and raises SaveComplete, LoadComplete or
 * HasDataComplete. Slots are files named save0, save1 and save2, each holding SaveData as UTF-8
 * XML passed through RC4Convert with the reversed key. Handlers read their input from fields, so
 * _CurrentSaveData, _CurrentFileName and _CurrentLoadIndex must be set before the request that
 * will use them.
 */
using System;
using System.Linq;
using System.Text;
using RenroZo.Core;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using RenroZo.Components;
using RenroZo.Display;

namespace RenroZo.Data
{
    public class SaveDataController
    {
        public delegate void SaveCompleteEventHandler();
        public event SaveCompleteEventHandler SaveComplete;
        
        public delegate void LoadCompleteEventHandler(SaveData save_data);
        public event LoadCompleteEventHandler LoadComplete;

        public delegate void HasDataCompleteEventHandler();
        public event HasDataCompleteEventHandler HasDataComplete;



        private const string _SAVE_NAME = "save";
        public const int SaveDataLength = 3;
        /// <summary>
        /// Cached per-slot file presence, filled only by _HasSaveData, so it reads all false until
        /// a RefreshHasSaveData round trip completes.
        /// </summary>
        private bool[] _HasSaveDataList;

        private StorageComponent _StorageComponent;

        private byte[] _PasswordKey = System.Text.Encoding.UTF8.GetBytes("SAVE_DATA_KEY_PLACEHOLDER");

        private SaveData _CurrentSaveData;
        private string _CurrentFileName;

        private int _CurrentLoadIndex;

        public SaveDataController()
        {
            // Reversed once here, and both _Save and _Load use the reversed bytes as the RC4 key.
            Array.Reverse(_PasswordKey);
            _HasSaveDataList = new bool[SaveDataLength];
            _StorageComponent = new StorageComponent(RenroZoMain.Singleton);
            _StorageComponent.Complete += new StorageComponent.CompleteEventHandler(StorageComponent_Complete);
            RenroZoMain.Singleton.Components.Add(_StorageComponent);
        }

        public void RefreshHasSaveData()
        {
            _StorageComponent.HasSaveData();
        }

        public void FlushGameData(ref SaveData save_data, PlayerObj[] players)
        {
            for (int i = 0; i < players.Length; i++)
            {
                PlayerObj p = players[i];
                // Only players with IsEntry are written; slot i of ChrDatas keeps its old value
                // for the others.
                if(p.IsEntry)
                {
                    save_data.ChrDatas[i] = new ChrData(p);
                }
            }
        }

        private void StorageComponent_Complete(StorageComponent component)
        {
            // Dispatches on the operation the component just finished; any other type is ignored.
            switch (component.Type)
            {
                case StorageComponent.Types.Save:
                    _Save();
                    break;
                case StorageComponent.Types.Load:
                    _Load();
                    break;
                case StorageComponent.Types.HasSaveData:
                    _HasSaveData();
                    break;
            }
        }

        private void _HasSaveData()
        {
            for (int i = 0; i < SaveDataLength; i++)
                _HasSaveDataList[i] = _StorageComponent.FileExists(_SAVE_NAME + i);
            if (HasDataComplete != null)
                HasDataComplete.Invoke();
        }

        public bool HasSaveData()
        {
            // True when any slot holds a file, per the cache from the last refresh.
            bool ret = false;
            for (int i = 0; i < SaveDataLength; i++)
            {
                if (_HasSaveDataList[i])
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }
        public bool HasSaveDataAt(int index)
        {
            return _HasSaveDataList[index];
        }

        private void _Load()
        {
            string file_name = _SAVE_NAME + _CurrentLoadIndex;
            Stream stream = _StorageComponent.OpenFile(file_name);
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            stream.Close();
            // RC4 is symmetric, so running the same conversion with the same key decrypts what
            // _Save encrypted.
            RC4Convert(ref bytes, _PasswordKey);
            MemoryStream memory_stream = new MemoryStream(bytes);
            SaveData save_data = SaveData.ReadXmlString(memory_stream);
            if (LoadComplete != null)
                LoadComplete.Invoke(save_data);
        }

        private void _Save()
        {
            string xml_string = _CurrentSaveData.ToXmlString();
            // The XML is encoded as UTF-8, then encrypted in place before being written.
            byte[] saveByte = System.Text.Encoding.UTF8.GetBytes(xml_string);
            RC4Convert(ref saveByte, _PasswordKey);
            Stream stream = _StorageComponent.CreateFile(_CurrentFileName);
            stream.Write(saveByte, 0, saveByte.Length);
            stream.Close();
            if (SaveComplete != null)
                SaveComplete.Invoke();
        }


        public void SaveGameData(SaveData save_data, PlayerObj[] players)
        {
            // Copies live player data into save_data first; the file name then comes from
            // save_data.Index, so Index 1 writes save1.
            FlushGameData(ref save_data, players);
            _CurrentFileName = _SAVE_NAME + save_data.Index;
            _CurrentSaveData = save_data;
            _StorageComponent.Save();
        }
        public void Load(int index)
        {
            // Stored for _Load, which runs only after the component reports completion.
            _CurrentLoadIndex = index;
            _StorageComponent.Load();
        }

        public bool IsSaving()
        {
            return _StorageComponent.IsSaving();
        }

        /// <summary>
        /// Implements the RC4 stream cipher in place: the key schedule permutes sBuffer by the key,
        /// then each byte is XORed with the next keystream byte. A fresh state is built on each
        /// call, so encrypting and decrypting the same data both start from the same keystream.
        /// </summary>
        public static void RC4Convert(ref byte[] bytes, byte[] key)
        {
            byte[] sBuffer = new byte[256];
            byte[] kBuffer = new byte[256];
            byte temp;
            int i, j = 0, k, count = 0;

            //배열 초기화
            for (i = 0; i < 256; i++)
            {
                sBuffer[i] = (byte)i; //s 배열은 0~255 로 채워진다.

                // Repeats the key to fill 256 bytes; a 3-byte key gives k0 k1 k2 k0 k1 k2 and so
                // on.
                kBuffer[i] = key[i % key.GetLength(0)];   
            }
            //이 작업을 통해 암호에 사용할 S 배열과 임시 K 배열이 준비되었다.			
            //S 배열의 값을 K 의 값에 따라서 변화시킨다.

            for (i = 0; i < 256; i++)
            {
                j = (j + sBuffer[i] + kBuffer[i]) % 256;

                temp = sBuffer[i];
                sBuffer[i] = sBuffer[j];
                sBuffer[j] = temp;
            }

            //배열 생성이 완료되었다.
            //이렇게 S 배열이 생성되면 비로서 암호화가 시작된다.

            i = j = 0;

            // i and j were reset to zero just above, so the keystream starts from the freshly
            // scheduled state.
            for (count = 0; count < bytes.GetLength(0); count++)
            {
                i = (i + 1) % 256;
                j = (j + sBuffer[i]) % 256;

                temp = sBuffer[i];
                sBuffer[i] = sBuffer[j];
                sBuffer[j] = temp;

                k = (sBuffer[i] + sBuffer[j]) % 256;
                bytes[count] = (byte)(bytes[count] ^ sBuffer[k]);
                //입력되는 byte[] Bytes가 평문이라면 암호화된 값이 저장되고,
                //암호문이라면 복호화된 값이 저장된다.
            }
        }
    }
}
