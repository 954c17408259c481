/*
 * Runs an XNA storage request as a state machine that moves one step per Update. Save, Load or
 * HasSaveData records the request type and arms the machine, which then selects a device, opens
 * the container and raises Complete. Complete handlers do their file work through CreateFile,
 * OpenFile, FileExists and DeleteFile, because the container is disposed as soon as the event
 * returns. The chosen device is kept between requests, so later requests skip the selector while
 * it stays connected.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace RenroZo.Components
{
    public class StorageComponent : GameComponent
    {
        public delegate void CompleteEventHandler(StorageComponent component);

        public event CompleteEventHandler Complete;
        public enum Types
        {
            Save,
            Load,
            HasSaveData
        }

        private enum SavingState
        {
            NotSaving,
            ReadyToSelectStorageDevice,
            SelectingStorageDevice,
            ReadyToOpenStorageContainer,
            OpeningStorageContainer,
            ReadyToSave
        }

        public Types Type;
        /// <summary>
        /// NotSaving means idle; any other value means a request is in progress and new requests
        /// are refused.
        /// </summary>
        private StorageComponent.SavingState savingState;
        private string containerName;
        /// <summary>
        /// The selector step and the container-open step share this field, which is safe because
        /// only one of them is pending at a time.
        /// </summary>
        private IAsyncResult asyncResult;
        private StorageContainer storageContainer;
        private StorageDevice storageDevice;

        public bool IsConnected
        {
            get
            {
                if (storageDevice == null)
                {
                    return false;
                }
                return storageDevice.IsConnected;
            }
        }
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="game"></param>
        public StorageComponent(Game game) :
            base(game)
        {
            // Every container this component opens uses this name.
            containerName = "NinjaWar";
        }

        /// <summary>
        /// セーブする。
        /// </summary>
        public void Save()
        {
            // A second request while one is running throws instead of waiting in a queue.
            if (savingState != SavingState.NotSaving)
            {
                throw new Exception();
            }
            // Complete handlers read Type to tell which request has finished.
            Type = StorageComponent.Types.Save;
            savingState = SavingState.ReadyToSelectStorageDevice;
        }

        /// <summary>
        /// ロードする。
        /// </summary>
        public void Load()
        {
            if (savingState != SavingState.NotSaving)
            {
                throw new Exception();
            }
            Type = StorageComponent.Types.Load;
            savingState = SavingState.ReadyToSelectStorageDevice;
        }

        /// <summary>
        /// セーブデータが存在するかどうかを取得する。
        /// </summary>
        public void HasSaveData()
        {
            if (savingState != SavingState.NotSaving)
            {
                throw new Exception();
            }
            Type = StorageComponent.Types.HasSaveData;
            savingState = SavingState.ReadyToSelectStorageDevice;
        }

        /// <summary>
        /// セーブ中かどうかを返す。
        /// </summary>
        public bool IsSaving()
        {
            return savingState != SavingState.NotSaving;
        }

        public override void Update(GameTime gameTime)
        {
            UpdateSaving();
            base.Update(gameTime);
        }

        /// <summary>
        /// ファイルを作成する。
        /// </summary>
        public Stream CreateFile(string fileName)
        {
            // Meaningful only inside a Complete handler, because the container is opened just
            // before the event and set to null right after it.
            return storageContainer.CreateFile(fileName);
        }

        /// <summary>
        /// ファイルを削除する。
        /// </summary>
        public void DeleteFile(string fileName)
        {
            storageContainer.DeleteFile(fileName);
        }
        public Stream OpenFile(string fileName)
        {
            return storageContainer.OpenFile(fileName, FileMode.Open);
        }
        public bool FileExists(string fileName)
        {
            return storageContainer.FileExists(fileName);
        }

        private void UpdateSaving()
        {
            switch (savingState)
            {
                case SavingState.ReadyToSelectStorageDevice:
                    // A device kept from an earlier request is reused while it is connected,
                    // skipping the selector.
                    if (storageDevice != null && storageDevice.IsConnected)
                    {
                        savingState = SavingState.ReadyToOpenStorageContainer;
                    }
                    else if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                    {
                        // Reached only while the Guide is hidden; otherwise the state stays
                        // unchanged and is retried on the next Update.
                        asyncResult = StorageDevice.BeginShowSelector(null, null);
                        savingState = SavingState.SelectingStorageDevice;
                    }
                    break;
                case SavingState.SelectingStorageDevice:
                    // Polled once per frame rather than waited on, so the game keeps updating
                    // while the selector is shown.
                    if (asyncResult.IsCompleted)
                    {
                        // If the player cancels, EndShowSelector can return null, and the next
                        // state then sends the request back to the selector.
                        storageDevice = StorageDevice.EndShowSelector(asyncResult);
                        savingState = SavingState.ReadyToOpenStorageContainer;
                    }
                    break;
                case SavingState.ReadyToOpenStorageContainer:
                    // A missing device, or one unplugged between steps, returns the request to
                    // device selection.
                    if (storageDevice == null || !storageDevice.IsConnected)
                    {
                        savingState = SavingState.ReadyToSelectStorageDevice;
                        break;
                    }
                    asyncResult = storageDevice.BeginOpenContainer(
                        containerName,
                        null,
                        null);
                    savingState = SavingState.OpeningStorageContainer;
                    break;
                case SavingState.OpeningStorageContainer:
                    if (asyncResult.IsCompleted)
                    {
                        storageContainer = storageDevice.EndOpenContainer(asyncResult);
                        savingState = SavingState.ReadyToSave;
                    }
                    break;
                case SavingState.ReadyToSave:
                    // A null container sends the request back to open it again.
                    if (storageContainer == null)
                    {
                        savingState = SavingState.ReadyToOpenStorageContainer;
                        break;
                    }
                    if (Complete != null)
                    {
                        Complete(this);
                    }
                    storageContainer.Dispose();
                    storageContainer = null;
                    // NotSaving is set last, so IsSaving stays true during Complete and a new
                    // request made from inside a handler throws.
                    savingState = SavingState.NotSaving;
                    break;
            }
        }
    }
}
