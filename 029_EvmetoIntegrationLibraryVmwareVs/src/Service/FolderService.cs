using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
  /// <summary>
  /// Implements folder-related operations.
  /// </summary>
  public class FolderService : ServiceUtility, IFolderService
  {
    /// <summary>
    /// Path separator.
    /// </summary>
    public const string PathSep = "/";

    /// <summary>
    /// Initializes a new instance of the <see cref="FolderService"/> class.
    /// </summary>
    /// <param name="vimClient">The VI client.</param>
    /// <param name="vsphereSvc">The vSphere service.</param>
    public FolderService(VimClient vimClient, IVsphereService vsphereSvc) : base(vimClient, vsphereSvc)
    {
    }

    /// <summary>
    /// Creates a virtual machine in this folder.
    /// </summary>
    /// <param name="info">The virtual machine creation info.</param>
    /// <returns>Created virtual machine.</returns>
    /// <exception cref="VsphereServiceException">Thrown for API failure.</exception>
    public MoRef CreateVm(CreateVmInfo info)
    {
      CreateVmConfigSpec config = new CreateVmConfigSpec(info, VsphereSvc);
      // The folder is loaded with only "Name" because CreateVM needs just the folder view to issue
      // the call.
      return CreateVm(GetFolder((ManagedObjectReference)config.FolderRef, Properties("Name")), config, config.ResPoolRef, config.HostRef);
    }

    /// <summary>
    /// Moves virtual machine into a folder.
    /// </summary>
    /// <param name="info">The view managed object in this folder.</param>
    /// <exception cref="VsphereServiceException">Thrown for API failure.</exception>
    public void MoveVmIntoFolder(MoveVmInfo info)
    {
      // An empty target folder means there is nothing to move, and the call returns without doing
      // anything.
      if (info.FolderMor.IsNullOrEmpty())
      {
        return;
      }

      IVsphereVm vm = VsphereSvc.Vm.GetVm(MoRef.VmRef(info.VmMor));
      // A VM already in the target folder is not moved again, which avoids a needless
      // MoveIntoFolder call.
      if (info.FolderMor == vm.ParentMor)
      {
        return;
      }

      Folder folder = GetFolder((ManagedObjectReference)MoRef.FolderRef(info.FolderMor), Properties("Name"));
      ManagedObjectReference[] items = new ManagedObjectReference[] { (ManagedObjectReference)MoRef.VmRef(info.VmMor) };
      MoveIntoFolder(folder, items);
    }

    /// <summary>
    /// Gets folders with simple properties only.
    /// </summary>
    /// <param name="filters">The filters.</param>
    /// <returns>Folders.</returns>
    public IList<IVsphereFolder> GetFolders(NameValueCollection filters = null)
    {
      IList<EntityViewBase> folders = VimClient.FindEntityViews(
        typeof(Folder), null, filters, VsphereFolder.Properties);

      List<IVsphereFolder> retFolders = new List<IVsphereFolder>();
      // A null result from the filtered search means no matches, so an empty list is returned and
      // the other lookups are skipped.
      if (folders == null)
      {
        return retFolders;
      }

      // Paths need every folder, not only the filtered ones, because a filtered folder's ancestors
      // may not match the filters.
      IList<EntityViewBase> allFolders = VimClient.FindEntityViews(typeof(Folder), null, null, VsphereFolder.Properties);
      IList<EntityViewBase> datacenters = VimClient.FindEntityViews(
        typeof(Datacenter), null, null, Properties("Name", "Parent"));
      foreach (EntityViewBase folder in folders)
      {
        Folder folderView = (Folder)folder;
        string folderPath = GetFolderPath(folderView, allFolders, datacenters, out ManagedEntity dc);
        retFolders.Add(new VsphereFolder(folderView, folderPath, dc));
      }

      return retFolders;
    }

    /// <summary>
    /// Gets all folders with simple properties only.
    /// </summary>
    /// <param name="publisher">Multi-item publisher.</param>
    public void GetFolders(ICollectionPublisher<IVsphereFolder> publisher)
    {
      IList<EntityViewBase> folders = VimClient.FindEntityViews(
        typeof(Folder), null, null, VsphereFolder.Properties);

      if (folders == null)
      {
        return;
      }

      IList<EntityViewBase> datacenters = VimClient.FindEntityViews(
        typeof(Datacenter), null, null, Properties("Name", "Parent"));
      foreach (EntityViewBase folder in folders)
      {
        Folder folderView = (Folder)folder;
        // This overload fetched every folder, so the same list serves both as the items to publish
        // and as the lookup for path building.
        string folderPath = GetFolderPath(folderView, folders, datacenters, out ManagedEntity dc);
        publisher.AddItem(new VsphereFolder(folderView, folderPath, dc));
      }
    }

    /// <summary>
    /// Gets folder info.
    /// </summary>
    /// <param name="folderRef">The folder reference.</param>
    /// <returns>Folder info.</returns>
    public IVsphereFolder GetFolder(MoRef folderRef)
    {
      Folder folder = GetFolder((ManagedObjectReference)folderRef, VsphereFolder.Properties);
      IList<EntityViewBase> folders = VimClient.FindEntityViews(typeof(Folder), null, null, VsphereFolder.Properties);
      IList<EntityViewBase> datacenters = VimClient.FindEntityViews(
        typeof(Datacenter), null, null, Properties("Name", "Parent"));

      string folderPath = GetFolderPath(folder, folders, datacenters, out ManagedEntity dc);
      return new VsphereFolder(folder, folderPath, dc);
    }

    /// <summary>
    /// Gets full folder path.
    /// </summary>
    /// <param name="folder">The folder.</param>
    /// <param name="folders">All folder list.</param>
    /// <param name="datacenters">All datacenter list.</param>
    /// <param name="datacenter">Datacenter.</param>
    /// <returns>Folder path.</returns>
    private static string GetFolderPath(
      ViewBase folder, IList<EntityViewBase> folders, IList<EntityViewBase> datacenters, out ManagedEntity datacenter)
    {
      if (folder == null)
      {
        throw new ArgumentNullException("folder");
      }

      // With no folder list there is nothing to resolve a path from, so both the path and the
      // datacenter come back null.
      if (folders == null)
      {
        datacenter = null;
        return null;
      }

      // The walk starts with an empty skip reference, so every Folder on the way up adds its name.
      // It stops at the first ancestor that is not a Folder, which becomes pathParent.
      string folderPath = GetFolderPath((MoRef)folder.MoRef, MoRef.NullMoRef, folders, out MoRef pathParent);
      // The datacenter prefix is added only when the walk ended at a Datacenter. Otherwise the
      // bare folder path is returned and the out datacenter stays null.
      if (pathParent.IsNull() || pathParent.Type != "Datacenter" || datacenters == null)
      {
        datacenter = null;
        return folderPath;
      }

      // GetDatacenterPath reads datacenter.Name and datacenter.Parent, which is why the datacenter
      // views are fetched with just "Name" and "Parent".
      datacenter = GetEntity((ManagedObjectReference)pathParent, datacenters);
      string datacenterPath = GetDatacenterPath(datacenter, folders);
      // Example: folder walk "vm/Prod" and datacenter path "Dc1" give "Dc1/vm/Prod". An empty
      // datacenter path leaves "vm/Prod" unchanged.
      if (!datacenterPath.IsNullOrEmpty())
      {
        folderPath = datacenterPath + PathSep + folderPath;
      }

      return folderPath;
    }

    /// <summary>
    /// Gets the datacenter path.
    /// </summary>
    /// <param name="datacenter">The datacenter.</param>
    /// <param name="folders">All folder list.</param>
    /// <returns>Datacenter path.</returns>
    private static string GetDatacenterPath(ManagedEntity datacenter, IList<EntityViewBase> folders)
    {
      string datacenterPath = datacenter.Name;
      // Folders above the datacenter are prepended, so "Group/Dc1" becomes the datacenter path
      // when Dc1 sits in folder "Group". The walk's pathParent is not used here.
      string parentPath = GetFolderPath((MoRef)datacenter.Parent, MoRef.NullMoRef, folders, out MoRef pathParent);
      if (!parentPath.IsNullOrEmpty())
      {
        datacenterPath = parentPath + PathSep + datacenterPath;
      }

      return datacenterPath;
    }

    /// <summary>
    /// Gets the folder path.
    /// </summary>
    /// <param name="startRef">The folder reference to start with.</param>
    /// <param name="skipRef">The folder reference to skip.</param>
    /// <param name="folders">All folder list.</param>
    /// <param name="pathParent">The path parent.</param>
    /// <returns>Folder path.</returns>
    private static string GetFolderPath(MoRef startRef, MoRef skipRef, IList<EntityViewBase> folders, out MoRef pathParent)
    {
      if (startRef == null)
      {
        pathParent = null;
        return null;
      }

      MoRef parentRef = startRef;
      StringBuilder path = new StringBuilder();
      // Only Folder references are followed. The loop ends on a null parent or on the first
      // non-Folder ancestor, such as a Datacenter.
      while (parentRef != null && parentRef.Type == "Folder")
      {
        // Each folder on the way up must be in the folders list, because its Name and Parent are
        // read from that view.
        ManagedEntity parent = GetEntity((ManagedObjectReference)parentRef, folders);
        // A folder equal to skipRef is left out of the text, but the walk still climbs past it
        // through its parent.
        if (!parentRef.Equals(skipRef))
        {
          if (path.Length > 0)
          {
            // Names are prepended as the walk climbs, so the separator goes in before the next
            // parent name. For example, "Prod" becomes "vm/Prod".
            path.Insert(0, PathSep);
          }

          path.Insert(0, parent.Name);
        }

        parentRef = (MoRef)parent.Parent;
      }

      pathParent = parentRef;
      return path.ToString();
    }

    /// <summary>
    /// Actual api call to create virtual machine.
    /// </summary>
    /// <param name="folder">The folder.</param>
    /// <param name="configSpec">The virtual machine config spec.</param>
    /// <param name="resPoolRef">The resource pool reference.</param>
    /// <param name="hostRef">The host reference, nullable.</param>
    /// <returns>Created virtual machine.</returns>
    private static MoRef CreateVm(Folder folder, VirtualMachineConfigSpec configSpec, MoRef resPoolRef, MoRef hostRef)
    {
      string errormsg = string.Format(
        CultureInfo.InvariantCulture, "CreateVm error for {0}", folder.MoRef);
      try
      {
        return (MoRef)folder.CreateVM(configSpec, (ManagedObjectReference)resPoolRef, (ManagedObjectReference)hostRef);
      }
      catch (VimException ex)
      {
        throw ErrorUtility.VsphereServiceException(errormsg, ex);
      }
      catch (Exception ex)
      {
        throw ErrorUtility.VsphereServiceException(errormsg, ex);
      }
    }

    /// <summary>
    /// Gets a folder given reference.
    /// </summary>
    /// <param name="ref">The folder reference.</param>
    /// <param name="properties">The properties to retrieve.</param>
    /// <returns>Folder.</returns>
    /// <exception cref="VsphereServiceException">Thrown for API failure.</exception>
    private Folder GetFolder(ManagedObjectReference @ref, string[] properties)
    {
      string errormsg = string.Format(CultureInfo.InvariantCulture, "GetFolder error for {0}", @ref);
      try
      {
        return (Folder)VimClient.GetView(@ref, properties);
      }
      catch (VimException ex)
      {
        throw ErrorUtility.VsphereServiceException(errormsg, ex);
      }
      catch (Exception ex)
      {
        throw ErrorUtility.VsphereServiceException(errormsg, ex);
      }
    }

    /// <summary>
    /// Moves entities into a folder.
    /// </summary>
    /// <param name="folder">The folder.</param>
    /// <param name="items">The items to move.</param>
    private static void MoveIntoFolder(Folder folder, ManagedObjectReference[] items)
    {
      string errormsg = string.Format(CultureInfo.InvariantCulture, "MoveIntoFolder error for {0}.", folder.MoRef);
      try
      {
        folder.MoveIntoFolder(items);
      }
      catch (VimException ex)
      {
        throw ErrorUtility.VsphereServiceException(errormsg, ex);
      }
      catch (Exception ex)
      {
        throw ErrorUtility.VsphereServiceException(errormsg, ex);
      }
    }
  }
}
