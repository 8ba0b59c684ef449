/*
 * Describes a signing-server package by product code, name, version and a USER or MACHINE type
 * taken from the product name. One constructor reads every property of an MSI file and keeps three
 * of them. The other constructor is given the name and code and looks up the version string
 * through Utils. CompareTo orders two instances by version.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Text;

namespace SSAssistant.ElvoNo
{
    public class PackageInfo
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// UNKNOWN remains when the product name contains neither "User" nor "Machine".
        /// </summary>
        public enum Type { UNKNOWN, USER, MACHINE };

        public Type SignServerType = Type.UNKNOWN;
        public string Version = "";
        public string ProductName = "";
        public string ProductCode = "";

        public PackageInfo(string msiFilePath)
        {
            foreach (var pair in Utils.GetMsiAllProperty(msiFilePath))
            {
                // Only ProductCode, ProductName and ProductVersion are kept; all other properties
                // are ignored.
                switch (pair.Key)
                {
                    case "ProductCode":
                        ProductCode = pair.Value;
                        break;
                    case "ProductName":
                        ProductName = pair.Value;
                        // "User" is tested before "Machine", so a name containing both is USER;
                        // the match is case-sensitive.
                        if (ProductName.Contains("User"))
                        {
                            SignServerType = Type.USER;
                        }
                        else if (ProductName.Contains("Machine"))
                        {
                            SignServerType = Type.MACHINE;
                        }
                        break;
                    case "ProductVersion":
                        Version = pair.Value;
                        break;
                    default:
                        break;
                }
            }
        }

        public PackageInfo(string productName, string productCode)
        {
            ProductCode = productCode;
            ProductName = productName;
            if (ProductName.Contains("User"))
            {
                SignServerType = Type.USER;
            }
            else if (ProductName.Contains("Machine"))
            {
                SignServerType = Type.MACHINE;
            }

            // bufferSize is passed by ref. A return of 0 is treated as success, and any other
            // value leaves Version empty and is logged.
            int bufferSize = 512;
            StringBuilder szValue = new StringBuilder(bufferSize);
            var result = Utils.MsiGetProductInfo(productCode, "VersionString", szValue, ref bufferSize);
            if (result == 0)
            {
                Version = szValue.ToString();
            }
            else
            {
                logger.Error($"取得 ElvoNo 版本資訊失敗(Error: {result})： {productName} / {productCode}");
            }
        }

        /// <summary>
        /// 比較兩個 ElvoNo 套件的版本資訊。A version that is empty or does not parse, as when the
        /// lookup failed, orders below every version.
        /// </summary>
        public int CompareTo(PackageInfo ssInfo)
        {
            // Parts compare as numbers, so "1.2.10" against "1.2.9" returns a positive value,
            // where a plain string comparison would return a negative one.
            System.Version.TryParse(Version, out var v1);
            System.Version.TryParse(ssInfo.Version, out var v2);
            return Comparer<System.Version>.Default.Compare(v1, v2);
        }

        public override string ToString()
        {
            string content = "";
            content += $"[ProductName]\r\n  {ProductName}\r\n\r\n";
            content += $"[Type]\r\n  {SignServerType.ToString()}\r\n\r\n";
            content += $"[Version]\r\n  {Version}\r\n\r\n";
            content += $"[ProductCode]\r\n  {ProductCode}\r\n\r\n";

            return content;
        }
    }
}
