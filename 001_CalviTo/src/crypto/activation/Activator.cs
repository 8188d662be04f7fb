/*
 * Creates and checks per-machine activation signatures with an RSA wrapper. The machine id string
 * from SystemInfo.GetCombinedIds is encoded as UTF-16 bytes, signed, and the raw signature is
 * written to a file; checking reads that file and verifies it against the id of the machine
 * running the code, so a file made for another machine fails. The constructor records the result
 * of rsa.Initialize in Initialized, and every public operation returns false while it is false.
 */
using System;
using System.IO;

using CalviTo.crypto.rsa;
using CalviTo.system;
using System.Text;

namespace CalviTo.crypto.activation
{
    public class Activator
    {
        /// <summary>
        /// IsActivated() resolves this name against the process current directory, while Activate
        /// places it under the path it is given.
        /// </summary>
        private const string SIGNATURE_FILENAME = "ms.dat";
        private RSA rsa;

        // Public Constructor
        public Activator(string xmlParams)
        {
            rsa = new RSA(xmlParams);
            // Reset before _Init so Initialized reflects only the outcome of rsa.Initialize.
            Initialized = false;
            _Init();
        }

        public bool Initialized
        {
            get;
            set;
        }

        /// <summary>
        /// Signs the current machine's id and writes the signature to path combined with the
        /// signature file name.
        /// </summary>
        public bool Activate(string path)
        {
            string sysId = SystemInfo.GetCombinedIds();
            return ActivateWithId(sysId, Path.Combine(path ,SIGNATURE_FILENAME));
        }        

        /// <summary>
        /// Same as Activate, but the caller chooses the full output file name.
        /// </summary>
        public bool CreateActivationFile(string filename)
        {
            string sysId = SystemInfo.GetCombinedIds();
            return ActivateWithId(sysId, filename);
        }

        /// <summary>
        /// The id can belong to any machine, so an activation file can be produced for another
        /// computer and checked there. An empty id encodes to zero bytes and returns false before
        /// signing.
        /// </summary>
        public bool ActivateWithId(string id, string filename)
        {
            bool processed = false;

            if (Initialized)
            {
                bool go = true;
                byte[] toSign = _IdToByteArray(id);
                byte[] signature = null;

                if(go)
                {
                    go = toSign != null && toSign.Length > 0;
                }

                if(go)
                {
                    // A null signature is treated as failure and nothing is written.
                    signature = rsa.SignData(toSign);
                    go = signature != null;
                }

                if(go)
                {
                    // File.Create replaces an existing file; only the write itself is inside the
                    // try, so an error opening the file reaches the caller as an exception.
                    using (FileStream FS = File.Create(filename))
                    {
                        try
                        {
                            FS.Write(signature, 0, signature.Length);
                        }
                        catch
                        {
                            go = false;
                        }
                    }
                }

                if(go)
                {
                    processed = true;
                }
            }

            return processed;
        }

        public bool IsActivated()
        {
            bool activated = false;

            if(Initialized)
            {
                bool go = true;

                // check if the signature file exists
                byte[] signature = null;

                if (go)
                {
                    go = File.Exists(SIGNATURE_FILENAME);
                }

                if(go)
                {
                    try
                    {
                        signature = File.ReadAllBytes(SIGNATURE_FILENAME);
                        go = signature != null;
                    }
                    catch
                    {
                        go = false;
                    }
                }

                if(go)
                {
                    // The id is recomputed at check time, so the signature must have been made
                    // over this machine's exact id string.
                    byte[] machineId = _GetMachineId();
                    activated = rsa.VerifySignature(machineId, signature);
                }
            }

            return activated;
        }

        /// <summary>
        /// Same check as IsActivated(), reading the signature from the given file instead of the
        /// default name.
        /// </summary>
        public bool IsActivated(string signatureFilename)
        {
            bool activated = false;

            if(Initialized)
            {
                bool go = true;

                // check if the signature file exists
                byte[] signature = null;

                if(go)
                {
                    go = File.Exists(signatureFilename);
                }

                if (go)
                {
                    try
                    {
                        signature = File.ReadAllBytes(signatureFilename);
                        go = signature != null;
                    }
                    catch
                    {
                        go = false;
                    }
                }

                if(go)
                {
                    byte[] machineId = _GetMachineId();
                    activated = rsa.VerifySignature(machineId, signature);
                }
            }

            return activated;
        }

        /// <summary>
        /// Verifies against the supplied id instead of this machine's, encoded the same way as in
        /// ActivateWithId.
        /// </summary>
        public bool IsActivated(string id, string signatureFilename)
        {
            bool activated = false;

            if (Initialized)
            {
                bool go = true;

                // check if the signature file exists
                byte[] signature = null;

                if (go)
                {
                    go = File.Exists(signatureFilename);
                }

                if (go)
                {
                    try
                    {
                        signature = File.ReadAllBytes(signatureFilename);
                        go = signature != null;
                    }
                    catch
                    {
                        go = false;
                    }
                }

                if (go)
                {
                    byte[] toVerify = _IdToByteArray(id);
                    activated = rsa.VerifySignature(toVerify, signature);
                }
            }

            return activated;
        }

        private void _Init()
        {
            // Initialized mirrors whether the RSA wrapper could load its key parameters.
            Initialized = rsa.Initialize();
        }

        private byte[] _GetMachineId()
        {
            string Id = SystemInfo.GetCombinedIds();
            return _IdToByteArray(Id);
        }

        /// <summary>
        /// UTF-16 little-endian gives two bytes per character, for example "AB" becomes 41 00 42
        /// 00; signing and verifying must use this same encoding.
        /// </summary>
        private byte[] _IdToByteArray(string id)
        {
            return Encoding.Unicode.GetBytes(id);
        }        
    }
}
