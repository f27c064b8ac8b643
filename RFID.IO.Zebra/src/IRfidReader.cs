/*
 * Defines what an RFID reader exposes: finding and connecting devices, reading and writing tag
 * memory, starting and stopping inventory, and disconnecting. Tags, trigger, status and connection
 * changes arrive through events. Two enums name the reader kit and the tag memory bank.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using RFID.IO.Zebra;
using ZebraDevice = RFID.IO.Zebra.ZebraDevice;

namespace RFID.IO.Zebra
{
	public interface IRfidReader : IDisposable
    {
        ReaderSdk Reader { get; }

        bool IsConnected { get; }
        
        event EventHandler<Tag[]> TagRead;
        event EventHandler<bool> TriggerEvent;
        event EventHandler<ReaderStatus> StatusEvent;
        event EventHandler<bool> ReaderConnectionEvent;
        event EventHandler<bool> ReaderAppearanceEvent;
        
        #region Connection

        Task<List<ZebraDevice>> GetAvailableReadersAsync();

        void EnableOrDisableScanner(bool isScannerShouldBeEnabled);

        void ConnectReader(ZebraDevice device);

        Task ConnectReaderAsync(ZebraDevice device);

        #endregion

        #region TagReading

        /// <summary>
        /// The defaults read length 4 from offset 0 of the User bank. The Tag overload in TslReader
        /// just forwards tag.Id to the string overload.
        /// </summary>
        TagContent Read(Tag tag, MemoryDatabank memoryBank = MemoryDatabank.User, int offset = 0, int length = 4, string password = null);

        TagContent Read(string tagId, MemoryDatabank memoryBank = MemoryDatabank.User, int offset = 0, int length = 4, string password = null);

        void Write(Tag tag, TagContent content, string password = null, bool block = false);

        void Write(string tagId, TagContent content, string password = null, bool block = false);

        #endregion
        
        #region Inventory

        void Reconnect();

        bool PerformInventory(MemoryDatabank memoryDatabank, int length, int offset);

        void StopInventory();

        #endregion

        #region Disconnect

        /// <summary>
        /// In TslReader, isSleep true keeps the remembered device so Reconnect can restore it,
        /// while false forgets it.
        /// </summary>
        void Disconnect(bool isSleep = false);

        void ExecuteTagClear();

        #endregion
	}

	/// <summary>
	/// Each alias shares its target's number, so Emdk == Tsl is true and the two cannot be told
	/// apart at run time.
	/// </summary>
	public enum ReaderSdk
	{
        Unknown,
        Tsl,
        Zebra,
        // The names the SMA business layer and the Zebra Android reader give the same kits.
        None = Unknown,
        Emdk = Tsl,
        Rfd40 = Zebra,
        ZebraRFID = Zebra,
	}
	
	public enum MemoryDatabank
	{
		[Description("Electronic Product Code")]
		Epc,

		[Description("Transponder Identifier")]
		Tid,

		[Description("User")]
		User,

		/// <summary>
		/// Value 3 is skipped. TslReader casts these numbers straight to the library's Databank, so
		/// changing them changes the bank addressed.
		/// </summary>
		None = 4
	}
}
