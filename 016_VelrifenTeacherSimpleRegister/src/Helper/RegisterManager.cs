using Microsoft.Win32;
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using Utility.EncryptSupport;

[assembly: InternalsVisibleTo("Register.Tests")]

namespace Velrifen.TeacherSimple.Register.Helper
{
    /// <summary>
    /// The machine's register code and its activation state.
    /// The register code is 16 hex digits taken from the MD5 of the Windows installation's
    /// MachineGuid (the computer name stands in where that value can't be read).
    /// An activation code is 32 hex digits: the register code it was issued for, the expiry as
    /// yyyyMMdd, and 8 check digits (MD5 of the first 24). The accepted code is kept in
    /// register.dat beside the exe and checked again on every IsRegistered.
    /// </summary>
    public class RegisterManager
    {
        private readonly string machineIdentity;
        private readonly string storeFile;
        private string registerCode;

        public RegisterManager()
            : this(ReadMachineIdentity(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "register.dat"))
        {
        }

        internal RegisterManager(string machineIdentity, string storeFile)
        {
            this.machineIdentity = machineIdentity;
            this.storeFile = storeFile;
        }

        public string GetRegisterCode()
        {
            if (registerCode == null)
            {
                registerCode = MD5Encrypt.Encrypt(machineIdentity).Substring(0, 16).ToUpperInvariant();
            }
            return registerCode;
        }

        /// <summary>
        /// True while the stored code is valid for this machine and not expired. dt is the stored
        /// code's expiry, or DateTime.MinValue when none is stored.
        /// </summary>
        public bool IsRegistered(out DateTime dt)
        {
            dt = DateTime.MinValue;
            string code = null;
            try
            {
                if (File.Exists(storeFile))
                {
                    code = File.ReadAllText(storeFile);
                }
            }
            catch { }
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }
            DateTime? expiry;
            VerifyResult result;
            bool registered = TryRegistered(code, out expiry, out result, false);
            if (expiry.HasValue)
            {
                dt = expiry.Value;
            }
            return registered;
        }

        /// <summary>
        /// Checks an activation code; expiry is set once the code is well-formed. With save, an
        /// accepted code replaces the stored one.
        /// </summary>
        public bool TryRegistered(string code, out DateTime? expiry, out VerifyResult result, bool save)
        {
            expiry = null;
            result = VerifyResult.FormatError;
            string text = (code ?? string.Empty).Replace("-", string.Empty).Trim().ToUpperInvariant();
            if (text.Length != 32)
            {
                return false;
            }
            foreach (char c in text)
            {
                if (!Uri.IsHexDigit(c))
                {
                    return false;
                }
            }
            string codeOwner = text.Substring(0, 16);
            string datePart = text.Substring(16, 8);
            DateTime date;
            if (!DateTime.TryParseExact(datePart, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                || text.Substring(24) != CheckDigits(codeOwner, datePart))
            {
                return false;
            }
            expiry = date;
            if (codeOwner != GetRegisterCode())
            {
                result = VerifyResult.NotLocal;
                return false;
            }
            if (date < DateTime.Now)
            {
                result = VerifyResult.Overdue;
                return false;
            }
            result = VerifyResult.Success;
            if (save)
            {
                File.WriteAllText(storeFile, text);
            }
            return true;
        }

        /// <summary>
        /// A local activation code for this machine that runs out at expiry (the dialog's trial).
        /// </summary>
        public string Create(DateTime expiry)
        {
            string owner = GetRegisterCode();
            string datePart = expiry.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            return owner + datePart + CheckDigits(owner, datePart);
        }

        private static string CheckDigits(string owner, string datePart)
        {
            return MD5Encrypt.Encrypt(owner + datePart).Substring(0, 8).ToUpperInvariant();
        }

        private static string ReadMachineIdentity()
        {
            try
            {
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey key = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                {
                    object guid = key == null ? null : key.GetValue("MachineGuid");
                    if (guid != null && guid.ToString().Length > 0)
                    {
                        return guid.ToString();
                    }
                }
            }
            catch { }
            return Environment.MachineName;
        }
    }
}
