/*
 * Describes a folder together with a path and a datacenter supplied by the caller, neither of
 * which is read from the folder object. Only the folder is required, and a null datacenter gives
 * null Datacenter and DatacenterMor.
 */
using System;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public class VsphereFolder : VsphereObject, IVsphereFolder
    {
        private readonly Folder _folder;
        private readonly string _folderPath;
        private readonly ManagedEntity _datacenter;

        public VsphereFolder(Folder folder, string folderPath, ManagedEntity datacenter)
        {
            _folder = folder ?? throw new ArgumentNullException(nameof(folder));
            
            _folderPath = folderPath;
            _datacenter = datacenter;
        }

        /// <summary>
        /// Joins the folder's allowed child types into comma-separated text.
        /// </summary>
        public string Type => ToCsv(_folder.ChildType);
        public string Name => _folder.Name;
        public string Path => _folderPath;
        public string Mor => _folder.MoRef?.ToString();
        public string ParentMor => _folder.Parent?.ToString();
        public string Datacenter => _datacenter?.Name;
        public string DatacenterMor => _datacenter?.MoRef?.ToString();

        public static string[] Properties =
        {
            "Name",
            "ChildType",
            "Parent"
        };
    }
}
