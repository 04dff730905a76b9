/*
 * Holds one BIC program as a header plus program bytes, and converts between that form and a hex
 * string. Parsing a string runs LoadProgramFromString, which turns the hex into a byte queue and
 * cuts any trailing run of 0xFF down to one byte. It then runs InterpretProgramHeader, which
 * consumes the header fields and leaves only the program data in the queue. Building from field
 * values runs CreateCompleteBicProgram, which writes the same header layout, computes a CRC32 over
 * everything after the checksum, and pads with 0xFF up to the ECU capacity. Decoders walk the
 * program data through the shared queue using Dequeue, Peek and ResetProgramDataQueue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Obvavia.Errors.Exceptions;
using Obvavia.Utilities;

namespace Obvavia
{
    class BicProgram:IBicProgram,IDecompilationBicProgram
    {

        /// <summary>
        /// Only layout 0 is accepted: parsing throws on any other value, and building throws unless
        /// the value is 0.
        /// </summary>
        public uint HeaderLayoutVersion { get; private set; }

	    /// <summary>
	    /// CRC32 over the version, flag, identifier, fingerprint, name and program data; it is read
	    /// as stored when parsing and computed when building.
	    /// </summary>
	    public uint Checksum { get; private set; }

	    public bool StandardProgram { get; private set; }

	    public Guid ProgramIdentifier { get; private set; }

	    public uint LicenseSerialNumberFingerprint { get; private set; }

	    /// <summary>
	    /// At most six ASCII characters; parsing drops everything from the first zero byte onward.
	    /// </summary>
	    public string EcuName { get; private set; } = string.Empty;

	    /// <summary>
	    /// Stored as four components of one byte each, so a component outside 0–255, or an
	    /// undefined one (-1), cannot be written by CreateCompleteBicProgram.
	    /// </summary>
	    public Version EcuLanguageVersion { get; private set; }

        public string CompleteBicProgram { get; }

        public int UsedEcuMemory
        {
            get
            {
                // Convert.ToInt32 rounds to the nearest integer, with ties going to even; for
                // example, 1000 of 4032 bytes gives 24.8, which becomes 25.
                return
                    Convert.ToInt32((double)this.LengthOfCompleteProgramInBytes /
                                    (double)this.MaximumNumberOfBytesInCompleteProgram * 100.0);
            }
        }

        public int UsedProgramMemory
        {
            get
            {
                // Uses the same rounding as UsedEcuMemory, measured against the program limit,
                // which defaults to 2048 bytes.
                return Convert.ToInt32((double) this.NumberOfProgramBytes/
                                       (double) this.MaximumNumberOfBytesInProgram*100.0);
            }
        }

        public int UsedSignalConfigurationMemory
        {
            get
            {
                // Guards the division, because 0/0 yields NaN and Convert.ToInt32(NaN) throws;
                // with no signal configuration capacity the result is 0.
                return this.MaximumNumberOfSignalConfigurationBytes > 0 ? 
                    Convert.ToInt32((double) this.NumberOfSignalConfigurationBytes/
                                   (double) this.MaximumNumberOfSignalConfigurationBytes*100.0) :
                    0;
            }
        }

        public int NumberOfProgramBytes { get; }

	    public int MaximumNumberOfBytesInProgram { get; private set; } = 2048;

	    /// <summary>
	    /// Either 2048 + 1984 = 4032 or 2048 + 0 = 2048, depending on the signal configuration
	    /// capacity.
	    /// </summary>
	    public int MaximumNumberOfBytesInCompleteProgram => 
            this.MaximumNumberOfBytesInProgram + this.MaximumNumberOfSignalConfigurationBytes;

	    public int MaximumNumberOfSignalConfigurationBytes { get; private set; }

	    public int NumberOfSignalConfigurationBytes { get; }

	    string IBicProgram.EcuLanguageVersion => this.EcuLanguageVersion.ToString();

	    /// <summary>
	    /// Program bytes after the header; this is the source for ResetProgramDataQueue and the
	    /// body written when building.
	    /// </summary>
	    private readonly IEnumerable<byte> _programData;
        /// <summary>
        /// Read cursor over the program data, which decoding consumes byte by byte; in the
        /// field-based constructor it stays empty until ResetProgramDataQueue is called.
        /// </summary>
        private Queue<byte> _programDataQueue = new Queue<byte>();

	    public BicProgram(string bicProgram)
        {
            this.CompleteBicProgram = bicProgram;
            // Fills the queue with every byte of the string, header included.
            this.LoadProgramFromString(bicProgram);
	        // Must run after loading, because it dequeues the 36 header bytes so that only program
	        // data remains.
	        this.InterpretProgramHeader();
            // Snapshot of the remaining bytes, so ResetProgramDataQueue can restart decoding at
            // the first program byte.
            this._programData = _programDataQueue.ToArray();
            this.MaximumNumberOfSignalConfigurationBytes =
                this.EcuLanguageVersion >= Version.Parse("1.2.0.0") || this.EcuName == "BCI3" ? 1984 : 0;
        }

        public BicProgram(string ecuName, Version ecuLanguageVersion, bool standardProgram, uint licenseSerialNumberFingerprint,
            Guid programIdentifier, int numberOfProgramBytes, int numberOfsignalConfigurationBytes, IEnumerable<byte> programData)
        {
            // CreateCompleteBicProgram accepts only layout 0.
            this.HeaderLayoutVersion = 0;
            this.StandardProgram = standardProgram;
            this.ProgramIdentifier = programIdentifier;
            this.LicenseSerialNumberFingerprint = licenseSerialNumberFingerprint;
            this.EcuName = ecuName;
            this.EcuLanguageVersion = ecuLanguageVersion;
            this._programData = programData;
            this.NumberOfProgramBytes = numberOfProgramBytes;
            this.NumberOfSignalConfigurationBytes = numberOfsignalConfigurationBytes;
            // Overwritten with the computed CRC by CreateCompleteBicProgram below.
            this.Checksum = 0;
            // Runs last because it reads every field assigned above and sets Checksum, both
            // capacities and LengthOfCompleteProgramInBytes.
            this.CompleteBicProgram = this.CreateCompleteBicProgram();

        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"BicProgram {this.ProgramIdentifier}");
            sb.AppendLine($"   HeaderLayoutVersion: {this.HeaderLayoutVersion}");
            sb.AppendLine($"   Checksum: {this.Checksum}");
            sb.AppendLine($"   StandardProgram: {this.StandardProgram}");
            sb.AppendLine($"   LicenseSerialNumberFingerprint: {this.LicenseSerialNumberFingerprint}");
            sb.AppendLine("   EcuName: " + this.EcuName);
            sb.AppendLine($"   EcuLanguageVersion: {this.EcuLanguageVersion}");
            sb.AppendLine($"   Maximum number of bytes: {this.MaximumNumberOfBytesInCompleteProgram}");
            sb.AppendLine($"   Used number of bytes: {this.LengthOfCompleteProgramInBytes}");
            sb.AppendLine($"   Used ECU memory: {this.UsedEcuMemory}%");
            sb.AppendLine($"   Used Program memory: {this.UsedProgramMemory}%");
            sb.AppendLine($"   Used Signal Configuration memory: {this.UsedSignalConfigurationMemory}%");
            return sb.ToString();
        }

        /// <summary>
        /// Rewinds decoding to the first program byte after the header, so bytes already dequeued
        /// are available again.
        /// </summary>
        public void ResetProgramDataQueue()
        {
            this._programDataQueue = new Queue<byte>(this._programData);
        }


        /// <summary>
        /// For a parsed image, this is the length after trailing 0xFF runs were cut to one; for a
        /// built image, it is the length before padding. Header bytes are included in both cases.
        /// </summary>
        public int LengthOfCompleteProgramInBytes { get; private set; }
        public int RemainingProgramDataBytes => this._programDataQueue.Count;

        public int CurrentIndexInProgram
        {
            get
            {
                // Offset from the start of the complete image, so error positions count the
                // header; for example, an image of 136 bytes with 100 remaining gives 36, the
                // first program byte.
                return this.LengthOfCompleteProgramInBytes - this.RemainingProgramDataBytes;
            }
        }

        /// <summary>
        /// Returns false on an empty queue and leaves programByte unchanged.
        /// </summary>
        public bool DequeueNextProgramDataByte(ref byte programByte)
        {
            if (this._programDataQueue.Count == 0)
            {
                return false;
            }

            programByte = this._programDataQueue.Dequeue();
            return true;
        }

        /// <summary>
        /// Works like DequeueNextProgramDataByte but leaves the byte in the queue.
        /// </summary>
        public bool PeekNextProgramDataByte(ref byte programByte)
        {
            if (this._programDataQueue.Count == 0)
            {
                return false;
            }

            programByte = this._programDataQueue.Peek();
            return true;
        }

        public IEnumerable<byte> AsEnumerable()
        {
            // Exposes the live queue rather than a copy, so it shows only bytes not yet consumed;
            // dequeuing while enumerating invalidates the enumerator.
            return this._programDataQueue;
        }

        private string CreateCompleteBicProgram()
        {
            var completeProgram = new List<byte>();
            if (this.HeaderLayoutVersion != 0)
            {
                // Only layout 0 is defined, so any other value is treated as an internal error.
                throw new InternalErrorException("Trying to use unknown header layout version when creating BIC program");
            }

            int maximumNumberOfBytesInCompleteProgram;

            // Capacity setup and version bytes share one try block, so any failed component
            // conversion becomes a CompilationException; for example, Version 1.2 has Build -1,
            // and Convert.ToByte(-1) throws OverflowException.
            try
            {
                if (this.EcuLanguageVersion >= Version.Parse("1.2.0.0") ||
                    this.EcuName == "BCI3")
                {
                    this.MaximumNumberOfBytesInProgram = 2048;
                    this.MaximumNumberOfSignalConfigurationBytes = 1984;
                }
                else
                {
                    this.MaximumNumberOfBytesInProgram = 2048;
                    this.MaximumNumberOfSignalConfigurationBytes = 0;
                }
                maximumNumberOfBytesInCompleteProgram = this.MaximumNumberOfBytesInCompleteProgram;

                // Header order after the checksum is version (4), standard flag (1), identifier
                // (16), fingerprint (4), name (6); InterpretProgramHeader reads the fields in the
                // same order.
                completeProgram.Add(Convert.ToByte(this.EcuLanguageVersion.Major));
                completeProgram.Add(Convert.ToByte(this.EcuLanguageVersion.Minor));
                completeProgram.Add(Convert.ToByte(this.EcuLanguageVersion.Build));
                completeProgram.Add(Convert.ToByte(this.EcuLanguageVersion.Revision));
            }
            catch (Exception ex)
            {
                throw new CompilationException("Unknown error with format of ECU Language Version", ex);
            }

            completeProgram.Add(this.StandardProgram ? (byte)1 : (byte)0);

            // The N format gives 32 hex digits with no separators, which become 16 bytes in text
            // order, so new Guid on that hex string restores the same value.
            var exactDigits = this.ProgramIdentifier.ToString("N");
            if (Regex.IsMatch(exactDigits, @"\A[0-9a-fA-F]{32}\Z"))
            {
                completeProgram.InsertRange(completeProgram.Count, exactDigits.HexStringToByteArray());
            }
            else
            {
                throw new InternalErrorException("Could not properly convert program identifier when creating BIC program");
            }

            // Bytes are written in the reverse of BitConverter's order, matching how
            // InterpretProgramHeader rebuilds the value.
            var fingerprintBytes = BitConverter.GetBytes(this.LicenseSerialNumberFingerprint);
            completeProgram.Add(fingerprintBytes[3]);
            completeProgram.Add(fingerprintBytes[2]);
            completeProgram.Add(fingerprintBytes[1]);
            completeProgram.Add(fingerprintBytes[0]);

            // Accepts one to six ASCII letters or digits, zero-padded to six bytes; for example,
            // BCI3 becomes B, C, I, 3, 0, 0.
            if (Regex.IsMatch(this.EcuName, @"\A[0-9a-zA-Z]{1,6}\Z"))
            {
                for (int i = 0; i < 6; i++)
                {
                    completeProgram.Add(i < this.EcuName.Length ? Convert.ToByte(this.EcuName[i]) : (byte)0);
                }
            }
            else
            {
                throw new CompilationException("Wrong format of ECU name when creating BIC program");
            }

            completeProgram.AddRange(this._programData);
            // The layout byte and checksum go in front only after the CRC over the rest is known,
            // so neither is covered by it.
            var temporaryList = new List<byte>() {Convert.ToByte(this.HeaderLayoutVersion)};
            this.Checksum = Crc32Calculator.CalculateChecksum(completeProgram);
            var checksumBytes = BitConverter.GetBytes(this.Checksum);
            temporaryList.Add(checksumBytes[3]);
            temporaryList.Add(checksumBytes[2]);
            temporaryList.Add(checksumBytes[1]);
            temporaryList.Add(checksumBytes[0]);
            temporaryList.AddRange(completeProgram);
            // Recorded before padding, so it measures real content only.
            this.LengthOfCompleteProgramInBytes = temporaryList.Count;
            if (maximumNumberOfBytesInCompleteProgram > 0)
            {
                // Pads with 0xFF up to capacity; for example, 300 bytes against a 2048 limit gain
                // 1748 bytes of 0xFF.
                for (int i = temporaryList.Count; i < maximumNumberOfBytesInCompleteProgram; i++)
                {
                    temporaryList.Add(255);
                }
            }

            // Padding never goes past the limit, so this fires only when the content alone is
            // larger than the capacity.
            if (this.MaximumNumberOfBytesInCompleteProgram > 0 &&
                temporaryList.Count > this.MaximumNumberOfBytesInCompleteProgram)
            {
                throw new CompilationExceededResourcesException(
                    $"The size of the completed BIC program exceeds the maximum size of {this.MaximumNumberOfBytesInCompleteProgram} bytes available memory in the ECU");
            }

            return temporaryList.ByteArrayToHexString();
        }

        private void LoadProgramFromString(string program)
        {
            // Resetting first means a parse that throws leaves an empty queue and zero length.
            this._programDataQueue = new Queue<byte>();
            this.LengthOfCompleteProgramInBytes = 0;
            // Matches a 0x or 0X prefix followed by hex digits.
            if (Regex.IsMatch(program, @"\A0[x|X]{1}[0-9a-fA-F]*\Z"))
            {
                // A bare prefix has no bytes to read.
                if (program.Length <= 2)
                {
                    throw new DecompilationException("BIC program string was empty!", 0);
                }

                // With the two-character prefix counted, an odd total means an odd number of hex
                // digits, which cannot form whole bytes.
                if (program.Length.IsOdd())
                {
                    throw new DecompilationException("Wrong format of BIC program string: Uneven byte-character length!", 0);
                }

                var bytes = new List<byte>(program.Substring(2).HexStringToByteArray());

                var needToAdd255AtEnd = false;

                // Trailing 0xFF bytes match the padding CreateCompleteBicProgram adds, so the run
                // is cut and one 0xFF is kept; for example, ...12 FF FF FF becomes ...12 FF. A
                // genuine final 0xFF data byte merges into that same single byte.
                while (true)
                {
                    var i = bytes.Count - 1;
                    if (i < 0)
                    {
                        break;
                    }
                    if (bytes[i] != 0xFF)
                    {
                        break;
                    }
                    bytes.RemoveAt(i);   // Remove from end of array
                    needToAdd255AtEnd = true;
                }
                if (needToAdd255AtEnd)
                {
                    bytes.Add(0xFF); // Add one 0xFF back at end
                }

                this._programDataQueue = new Queue<byte>(bytes);    // Byte[0] first
                // Counts the whole image, header included, after the trim.
                this.LengthOfCompleteProgramInBytes = _programDataQueue.Count;
            }
            else if (Regex.IsMatch(program, @"\A[0-9a-fA-F]*\Z"))
            {
                // Applies the same empty, odd-length and trim rules as the prefixed form, without
                // the prefix.
                if (program.Length <= 0)
                {
                    throw new DecompilationException("BIC program string was empty!", 0);
                }

                if (program.Length.IsOdd())
                {
                    throw new DecompilationException("Wrong format of BIC program string: Uneven byte-character length!", 0);
                }

                var bytes = new List<byte>(program.HexStringToByteArray());

                var needToAdd255AtEnd = false;
                // Remove redundant 0xFF at end, add one back to end if any was removed

                while (true)
                {
                    var i = bytes.Count - 1;
                    if (i < 0)
                    {
                        break;
                    }
                    if (bytes[i] != 0xFF)
                    {
                        break;
                    }
                    bytes.RemoveAt(i);   // Remove from end of array
                    needToAdd255AtEnd = true;
                }
                if (needToAdd255AtEnd)
                {
                    bytes.Add(0xFF); // Add one 0xFF back at end
                }

                this._programDataQueue = new Queue<byte>(bytes);    // Byte[0] first
                this.LengthOfCompleteProgramInBytes = _programDataQueue.Count;
            }
            else
            {
                throw new DecompilationException("Wrong format of BIC program string!", 0);
            }
        }

        private void InterpretProgramHeader()
        {
            // LoadProgramFromString guarantees at least one byte, so the layout byte can be read
            // before the length check, and an unknown layout is reported as such even in a short
            // image.
            this.HeaderLayoutVersion = Convert.ToUInt32(this._programDataQueue.Dequeue());
            if (this.HeaderLayoutVersion != 0)
            {
                throw new UnknownBicProgramHeaderException(
                    "Unknown header layout version in BIC program");
            }

            // The fields below read 35 bytes, so requiring 36 also demands at least one byte after
            // the header.
            if (this._programDataQueue.Count < 36)
            {
                throw new DecompilationException("Incorrect BIC program header. The complete program is not long " +
                                                 "enough to accomodate header.", 0);
            }

            var chksum = new byte[4];
            // Stored bytes are placed back in reverse so BitConverter rebuilds the value that
            // CreateCompleteBicProgram wrote.
            chksum[3] = this._programDataQueue.Dequeue();
            chksum[2] = this._programDataQueue.Dequeue();
            chksum[1] = this._programDataQueue.Dequeue();
            chksum[0] = this._programDataQueue.Dequeue();
            this.Checksum = BitConverter.ToUInt32(chksum, 0);

            var v1 = this._programDataQueue.Dequeue();
            var v2 = this._programDataQueue.Dequeue();
            var v3 = this._programDataQueue.Dequeue();
            var v4 = this._programDataQueue.Dequeue();

            // Each component is one byte, so every parsed component lies in 0–255.
            this.EcuLanguageVersion = new Version(v1, v2, v3, v4);

            var temp = this._programDataQueue.Dequeue();
            // Only 0 and 1 are valid; the error index then points just past the flag byte at
            // offset 9, that is, 10.
            if (temp == 0)
            {
                this.StandardProgram = false;
            }
            else if (temp == 1)
            {
                this.StandardProgram = true;
            }
            else
            {
                throw new DecompilationException("Incorrect BIC program header. The standard program flag has " +
                                                 "an undefined value.", this.CurrentIndexInProgram);
            }
            // The sixteen bytes, in stored order, become a 32-digit hex string, which new Guid
            // parses the same way ToString("N") wrote it.
            this.ProgramIdentifier = new Guid(new List<byte>()
            {
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
                this._programDataQueue.Dequeue(),
            }.ByteArrayToHexString());



            var serialNumber = new byte[4];
            serialNumber[3] = this._programDataQueue.Dequeue();
            serialNumber[2] = this._programDataQueue.Dequeue();
            serialNumber[1] = this._programDataQueue.Dequeue();
            serialNumber[0] = this._programDataQueue.Dequeue();
            this.LicenseSerialNumberFingerprint = BitConverter.ToUInt32(serialNumber, 0);

            var nameBytes = new List<byte>();
            // All six name bytes are dequeued to keep later reads aligned, but everything from the
            // first zero byte on is ignored; for example, 41 42 00 43 00 00 gives AB.
            var hitNullTerminatingChar = false;
            for (int i = 0; i < 6; i++)
            {
                var b = this._programDataQueue.Dequeue();
                if (hitNullTerminatingChar || b == 0)
                {
                    hitNullTerminatingChar = true;
                    continue;
                }
                nameBytes.Add(b);
            }

            this.EcuName = nameBytes.Count > 0 ? Encoding.ASCII.GetString(nameBytes.ToArray()) : String.Empty;
        }
    }
}
