/*
 * Ties a block of permission bytes to one machine with an RSA signature. Activation signs the
 * machine id's UTF-16 bytes followed by the permission bytes and writes the signature and the
 * permissions to two files; IsActivated reads both, rebuilds the same concatenation for the
 * current machine and verifies it. Changing either file, or moving them to another machine, makes
 * verification fail. As in Activator, every operation returns false when rsa.Initialize failed in
 * the constructor.
 */
using CalviTo.crypto;
using CalviTo.system;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CalviTo.crypto.rsa;

namespace CalviTo.crypto.activation
{
    public class PermissionsManager
    {
        /// <summary>
        /// Same signature file name as Activator, so the two classes read and write the same file
        /// when used in one folder.
        /// </summary>
        private const string SIGNATURE_FILENAME = "ms.dat";
        private const string PERMISSIONS_FILENAME = "perm.dat";
        private RSA rsa;

        // Public Constructor
        public PermissionsManager(string xmlParams)
        {
            rsa = new RSA(xmlParams);
            Initialized = false;
            init();
        }

        public bool Initialized
        {
            get;
            private set;
        }

        /// <summary>
        /// permissions must not be null, because its length is read when building the signed data.
        /// </summary>
        public bool Activate(string path, byte[] permissions)
        {
            string id = SystemInfo.GetCombinedIds();
            return ActivateWithId(id, permissions, path);            
        }

        /// <summary>
        /// Reads both files from the current directory; permissions holds the bytes read even when
        /// verification fails, so the return value must be checked before using them.
        /// </summary>
        public bool IsActivated(out byte[] permissions)
        {
            bool activated = false;
            permissions = null;

            if (Initialized)
            {
                bool go = true;

                // check if the signature file exists
                byte[] signature = null;

                if (go)
                {
                    go = File.Exists(SIGNATURE_FILENAME);
                }

                if (go)
                {
                    try
                    {
                        signature = File.ReadAllBytes(SIGNATURE_FILENAME);
                        permissions = File.ReadAllBytes(PERMISSIONS_FILENAME);
                        go = signature != null && permissions != null;
                    }
                    catch
                    {
                        go = false;
                    }
                }

                if (go)
                {
                    string machineId = GetMachineId();
                    // Must build the bytes in the same order as ActivateWithId, id first then
                    // permissions, or a valid signature will not verify.
                    byte[] toVerify = CombineIdWithPermissions(machineId, permissions);  
                    activated = rsa.VerifySignature(toVerify, signature);
                }
            }

            return activated;
        }

        private void init()
        {
            Initialized = rsa.Initialize();
        }

        private string GetMachineId()
        {
            return SystemInfo.GetCombinedIds();
        }

        private byte[] IdToByteArray(string id)
        {
            return Encoding.Unicode.GetBytes(id);
        }

        private bool ActivateWithId(string id, byte[] permissions, string path)
        {
            bool processed = false;

            if (Initialized)
            {
                bool go = true;
                byte[] toSign = CombineIdWithPermissions(id, permissions);
                byte[] signature = null;

                if (go)
                {
                    go = toSign != null && toSign.Length > 0;
                }

                if (go)
                {
                    signature = rsa.SignData(toSign);
                    go = signature != null;
                }

                if (go)
                {
                    try
                    {
                        // The signature is written first; if writing the permissions then fails,
                        // the new signature stays on disk and false is returned.
                        File.WriteAllBytes(Path.Combine(path, SIGNATURE_FILENAME), signature);
                        File.WriteAllBytes(Path.Combine(path, PERMISSIONS_FILENAME), permissions);
                    }
                    catch
                    {
                        go = false;
                    }
                }

                if (go)
                {
                    processed = true;
                }
            }

            return processed;
        }

        /// <summary>
        /// For example id "A" (41 00) with permissions { 01, 02 } gives 41 00 01 02.
        /// </summary>
        private byte[] CombineIdWithPermissions(string id, byte[] permissions)
        {
            byte[] idBytes = IdToByteArray(id);
            byte[] toRet = new byte[idBytes.Length + permissions.Length];
            idBytes.CopyTo(toRet, 0);
            permissions.CopyTo(toRet, idBytes.Length);
            return toRet;
        }
    }
}
