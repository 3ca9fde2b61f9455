// Stand-in for the ActiveLock 3.6 .NET licence library (no registry serves it), with the members
// the parts call: it computes an installation code from its inputs and this machine, and accepts no
// licence key.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ActiveLock3_6NET
{
    public class ProductLicense
    {
        public enum LicFlags { alfSingle }
        public enum ALLicType { allicPeriodic }

        internal string Text;
    }

    public class Globals
    {
        public ProductLicense CreateProductLicense(string version, string code, string user, ProductLicense.LicFlags flags,
            ProductLicense.ALLicType type, string name, string productVersion, DateTime expiry, string value1,
            DateTime firstRun, string value2, short count, string value3)
        {
            return new ProductLicense
            {
                Text = string.Join("|", version, code, user, flags, type, name, productVersion,
                    expiry.ToString("yyyyMMdd"), value1, firstRun.ToString("yyyyMMdd"), value2, count, value3)
            };
        }
    }

    public class ActiveLock
    {
        readonly string product;

        public ActiveLock(string softwareName, string softwareVersion, string softwareCode)
        {
            product = softwareName + "|" + softwareVersion + "|" + softwareCode;
        }

        // The code carries the request in the clear, with a digest of this machine's identity.
        public string get_InstallationCode(string extra, ProductLicense license)
        {
            string machine = Environment.MachineName;
            if (File.Exists("/etc/machine-id")) machine += File.ReadAllText("/etc/machine-id").Trim();
            string digest;
            using (var md5 = MD5.Create())
                digest = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(machine))).Replace("-", "");
            string request = product + "\n" + license.Text + "\n" + extra + "\n" + digest;
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(request));
        }

        // No key is accepted here.
        public void Register(string key, ref string extra)
        {
            throw new InvalidOperationException("The licence key is not valid for this installation.");
        }
    }
}
