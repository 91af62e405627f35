using System;
using System.IO;
using System.Reflection;

namespace Zenvodor.Utilities
{
    /// <summary>
    /// Application data folders and path joining. Every folder returned is created when missing.
    /// </summary>
    public static class Path
    {
        /// <summary>
        /// The user's application data folder for the entry assembly's company and product.
        /// </summary>
        public static string GetAppDataPath()
        {
            return GetAppDataPath(GetCompany(), GetProduct());
        }

        public static string GetAppDataPath(string company, string product)
        {
            return CreateFolder(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), company, product);
        }

        /// <summary>
        /// The application data folder shared by all users, for the entry assembly's company and product.
        /// </summary>
        public static string GetCommonAppDataPath()
        {
            return CreateFolder(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), GetCompany(), GetProduct());
        }

        public static string Combine(params string[] parts)
        {
            string path = string.Empty;
            foreach (string part in parts)
                path = System.IO.Path.Combine(path, part);
            return path;
        }

        private static string CreateFolder(string root, string company, string product)
        {
            string path = Combine(root, company, product);
            Directory.CreateDirectory(path);
            return path;
        }

        // Under a test host there is no entry assembly; this library's own attributes stand in.
        private static Assembly GetAssembly()
        {
            return Assembly.GetEntryAssembly() ?? typeof(Path).Assembly;
        }

        private static string GetCompany()
        {
            AssemblyCompanyAttribute attr = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(GetAssembly(), typeof(AssemblyCompanyAttribute));
            return attr != null && attr.Company.Length > 0 ? attr.Company : "Zenvodor";
        }

        private static string GetProduct()
        {
            AssemblyProductAttribute attr = (AssemblyProductAttribute)Attribute.GetCustomAttribute(GetAssembly(), typeof(AssemblyProductAttribute));
            return attr != null && attr.Product.Length > 0 ? attr.Product : GetAssembly().GetName().Name;
        }
    }
}
