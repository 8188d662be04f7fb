/*
 * Implements an expiring activation. Activate signs the expiry moment (now plus the period) as
 * eight bytes and writes those bytes, their signature and a byte-reversed timestamp of the current
 * time into the given folder. IsActivated needs all three files in the current directory, a valid
 * signature, the current time before the expiry and after the stored timestamp; UpdateTimeStamp
 * rewrites that timestamp to now. Setting the clock earlier than the last recorded check therefore
 * fails the timestamp test.
 */
using System;
using System.IO;
using CalviTo.crypto.rsa;

namespace CalviTo.crypto.activation
{
    /**
     * This class implements a date-time based activation.
     */
    public class TimedActivator
    {
        /// <summary>
        /// Holds the signed expiry moment as eight bytes.
        /// </summary>
        private const string EXPIRE_DATE_DATA_FILENAME = "ed.bin";
        private const string EXPIRE_DATE_SIGNATURE_FILENAME = "sed.dat";
        /// <summary>
        /// Holds the last recorded time, byte-reversed, and is not covered by the signature.
        /// </summary>
        private const string TIME_STAMP_FILENAME = "ts.bin";

        private RSA rsa;

        public TimedActivator(string xmlParams)
        {
            rsa = new RSA(xmlParams);
            Initialized = false;
            init();
        }

        public bool Activate(TimeSpan activationPeriod, string softwarePath)
        {
            bool activated = false;

            if (Initialized)
            {
                bool go = true;

                // set the expire date
                DateTime dt = DateTime.Now;
                // For example a check at 10:00 with a period of 30 days gives an expiry 30 days
                // later at 10:00 local time.
                dt = dt.Add(activationPeriod);

                // DateTime.Now has local kind, so ToBinary stores it in UTC-based form and
                // FromBinary later converts it to the reading machine's local zone.
                byte[] ba = DateTimeToByteArray(dt);
                byte[] signature = null;

                if (go)
                {
                    signature = rsa.SignData(ba);
                    go = signature != null;
                }

                if (go)
                {
                    try
                    {
                        File.WriteAllBytes(Path.Combine(softwarePath, EXPIRE_DATE_DATA_FILENAME), ba);
                        File.WriteAllBytes(Path.Combine(softwarePath, EXPIRE_DATE_SIGNATURE_FILENAME), signature);
                    }
                    catch
                    {
                        go = false;
                    }
                }
                
                // write the current date-time
                byte[] ct = DateTimeToByteArray(DateTime.Now);
                // The reversal happens in place on the fresh array from DateTimeToByteArray.
                ct = EncryptByteArray(ct);

                if(go)
                {
                    try
                    {
                        File.WriteAllBytes(Path.Combine(softwarePath, TIME_STAMP_FILENAME), ct);
                    }
                    catch
                    {
                        go = false;
                    }
                }
                
                if(go)
                {
                    activated = true;
                }
            }

            return activated;
        }

        public bool IsActivated()
        {
            bool activated = false;
                        
            if (Initialized)
            {
                // read the current date
                DateTime cd = DateTime.Now;

                // The single cd reading is used for both the expiry and the timestamp comparison,
                // so both tests see the same moment.
                bool go = true;

                if(go)
                {
                    go = File.Exists(EXPIRE_DATE_DATA_FILENAME);
                }

                if(go)
                {
                    go = File.Exists(EXPIRE_DATE_SIGNATURE_FILENAME);
                }

                if(go)
                {
                    go = File.Exists(TIME_STAMP_FILENAME);
                }

                byte[] ba = null;

                if (go)
                {
                    try
                    {
                        ba = File.ReadAllBytes(EXPIRE_DATE_DATA_FILENAME);
                        byte[] signature = File.ReadAllBytes(EXPIRE_DATE_SIGNATURE_FILENAME);

                        // Only the expiry bytes are verified; the timestamp file is read without a
                        // signature.
                        go = rsa.VerifySignature(ba, signature); ;
                    }
                    catch
                    {
                        go = false;
                    }
                }

                DateTime? dt = null;
                if(go)
                {
                    dt = ByteArrayToDateTime(ba);
                    go = dt.HasValue;
                }

                // prima scadenza valida
                if(go)
                {
                    // The comparison is strict, so a check at exactly the expiry moment fails.
                    go = cd.CompareTo(dt.Value) < 0;
                }

                byte[] tmp = null;
                if(go)
                {
                    try
                    {
                        tmp = File.ReadAllBytes(TIME_STAMP_FILENAME);
                        // Reverses the bytes back into the order DateTimeToByteArray produced.
                        tmp = DecryptByteArray(tmp);
                    }
                    catch
                    {
                        go = false;
                    }
                }

                DateTime? timeStamp = null;
                if(go)
                {
                    timeStamp = ByteArrayToDateTime(tmp);
                    go = timeStamp.HasValue;
                }

                // current time must be more than the latest dt
                if(go)
                {
                    // Also strict: a current time equal to or before the last recorded time fails.
                    go = cd.CompareTo(timeStamp.Value) > 0;
                }

                if(go)
                {
                    activated = true;
                }
            }

            return activated;
        }

        /// <summary>
        /// Writes to the timestamp name in the current directory, the same place IsActivated reads
        /// it from.
        /// </summary>
        public bool UpdateTimeStamp()
        {
            bool updated = false;

            if(Initialized)
            {
                byte[] ct = DateTimeToByteArray(DateTime.Now);
                ct = EncryptByteArray(ct);

                try
                {
                    File.WriteAllBytes(TIME_STAMP_FILENAME, ct);
                    updated = true;
                }
                catch
                {
                    updated = false;
                }
            }

            return updated;
        }

        public bool Initialized
        {
            get;
            set;
        }

        private void init()
        {
            Initialized = rsa.Initialize();
        }

        private byte[] DateTimeToByteArray(DateTime dt)
        {
            return BitConverter.GetBytes(dt.ToBinary());
        }

        /// <summary>
        /// Returns null instead of throwing when the buffer holds fewer than eight bytes or the
        /// value is not a valid binary DateTime.
        /// </summary>
        private DateTime? ByteArrayToDateTime(byte[] buffer)
        {
            DateTime? toRet = null;
            try
            {
                long dtLong = BitConverter.ToInt64(buffer, 0);
                toRet = DateTime.FromBinary(dtLong);
            }
            catch
            {
                toRet = null;
            }

            return toRet;
        }

        private byte[] EncryptByteArray(byte[] buff)
        {
            // Reverses the caller's array in place and returns that same array; applying it twice
            // restores the original order, which DecryptByteArray relies on.
            System.Array.Reverse(buff);
            return buff;
        }

        private byte[] DecryptByteArray(byte[] buff)
        {
            System.Array.Reverse(buff);
            return buff;
        }
    }
}
