using System.Collections;
using System.Collections.Generic;
using Amazon.EC2;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.Common.Integration.Activity.Request;
using Evmeto.Common.Integration.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Amazon.EC2.Model;
using Evmeto.Common.Integration.Activity.Null;
using Amazon.Runtime;
using System.Linq;
using Evmeto.Common.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain
{
    /// <summary>
    /// Execute context implementation
    /// </summary>
    /// <seealso cref="IExecuteContext" />
    public class ExecuteContext : IExecuteContext
    {
        private readonly IAmazonEC2 _amazonClient;
        private readonly IActivityRequest _activityRequest;
        private readonly IActivityResponse _activityResponse;
        private readonly IActivityLogger _activityLogger;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ExecuteContext"/> class.
        /// </summary>
        /// <param name="amazonClient">The amazon client.</param>
        /// <param name="activityRequest">The activity request.</param>
        /// <param name="activityResponse">The activity response.</param>
        public ExecuteContext(IAmazonEC2 amazonClient, IActivityRequest activityRequest,
            IActivityResponse activityResponse)
        {
            _amazonClient = amazonClient;
            _activityRequest = activityRequest;
            _activityResponse = activityResponse;
            // The logger writes through the same activity response that results are published to,
            // so log lines and published data go to one place, tagged with the source name "Amazon
            // EC2".
            _activityLogger = new ActivityLogger("Amazon EC2", activityResponse);
        }

        /// <summary>
        /// Gets the <see cref="IRuntimeValue"/> with the specified name.
        /// </summary>
        /// <value>
        /// The <see cref="IRuntimeValue"/>.
        /// </value>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public IRuntimeValue this[string name] => ValueOf(name);

        /// <summary>
        /// Gets the <see cref="IRuntimeValue"/> with the specified name and index.
        /// </summary>
        /// <value>
        /// The <see cref="IRuntimeValue"/>.
        /// </value>
        /// <param name="name">The name.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public IRuntimeValue this[string name, int index]
            => ValueOf(name, index);

        /// <summary>
        /// Gets the <see cref="IRuntimeValue"/> with the specified prefix, index and name.
        /// </summary>
        /// <value>
        /// The <see cref="IRuntimeValue"/>.
        /// </value>
        /// <param name="prefix">The prefix.</param>
        /// <param name="index">The index.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public IRuntimeValue this[string prefix, int index, string name]
            => ValueOf(prefix, index, name);

        /// <summary>
        /// Determines whether the specified names has input.
        /// </summary>
        /// <param name="names">The names.</param>
        /// <returns>
        ///   <c>true</c> if the specified names has input; otherwise, <c>false</c>.
        /// </returns>
        public bool HasInput(params string[] names)
            => _activityRequest.Inputs.ContainsAny(names);

        /// <summary>
        /// Executes the specified action name.
        /// </summary>
        /// <param name="categoryName">Category of the action.</param>
        /// <param name="actionName">Name of the action.</param>
        public void Execute(string categoryName, string actionName)
        {
            // The command is looked up by category and action name on every call and is given this
            // context, so it reaches inputs, filters, publishing and the service only through the
            // members below.
            CommandFactory.Instance.CreateCommand(categoryName, actionName).Execute(this);
        }

        /// <summary>
        /// Gets the value or default.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public IRuntimeValue GetValueOrDefault(string name, object defaultValue)
        {
            // The default is turned into a string before wrapping, so defaultValue must not be
            // null; ToString on null throws. A supplied input is returned as it is, even if its
            // value is empty.
            return _activityRequest.Inputs.Contains(name)
                ? _activityRequest.Inputs[name]
                : new RuntimeValue(defaultValue.ToString());
        }

        /// <summary>
        /// Gets the value of the the named input.
        /// </summary>
        /// <param name="name">Input name</param>
        /// <returns> The value associated with the input, or NullRuntimeValue if the input isn't supplied. </returns>
        private IRuntimeValue ValueOf(string name)
        {
            // An input that is missing gives the shared NullRuntimeValue instance rather than
            // null, so the indexers above never return null through this path.
            return (_activityRequest.Inputs.Contains(name))
                ? _activityRequest.Inputs[name]
                : NullRuntimeValue.Instance;
        }

        /// <summary> Gets the value of an input that has an index values </summary>
        /// <param name="prefix"> The prefix. </param>
        /// <param name="index"> The index. </param>
        /// <returns> The value of the input </returns>
        private IRuntimeValue ValueOf(string prefix, int index)
        {
            // Indexed inputs are named as prefix, one space, then index; for example prefix "Tag"
            // and index 1 read the input "Tag 1".
            var inputName = "{0} {1}".FormatWith(prefix, index);
            return ValueOf(inputName);
        }

        /// <summary>
        /// Reads one named field of an indexed input group, using the same missing-input rule as
        /// the single-name lookup.
        /// </summary>
        private IRuntimeValue ValueOf(string prefix, int index, string name)
        {
            // For example prefix "Tag", index 1 and name "Key" read the input "Tag 1 / Key". The
            // spaces around the slash must match the input names exactly or the lookup falls back
            // to NullRuntimeValue.
            var inputName = "{0} {1} / {2}".FormatWith(prefix, index, name);
            return ValueOf(inputName);
        }

        /// <summary>
        /// Retrieve the filter expressions entered as activity filters
        /// </summary>
        /// <param name="filterMaps">The full range of filter expressions to search over</param>
        /// <param name="tags">Not used.</param>
        /// <returns>Array of filter expressions</returns>
        public Filter[] GetFilters(IEnumerable<FilterMap> filterMaps, string tags)
            => _activityRequest.Filters.ResolveFilters(filterMaps).ToArray();

        /// <summary>
        /// Gets the filters.
        /// </summary>
        /// <param name="filterMaps">The filter maps.</param>
        /// <returns></returns>
        public List<Filter> GetFilters(IEnumerable<FilterMap> filterMaps)
            => _activityRequest.Filters.ResolveFilters(filterMaps).ToList();

        /// <summary>
        /// Publishes the specified name.
        /// </summary>
        /// <param name="name">The Publish name.</param>
        /// <param name="value">The Publish value.</param>
        /// <returns></returns>
        public IExecuteContext Publish(string name, object value)
        {
            // Returning the context lets calls to Publish be chained.
            _activityResponse.Publish(name, value);
            return this;
        }

        /// <summary>
        /// Publishes the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns></returns>
        public IExecuteContext Publish(IDictionary values)
        {
            _activityResponse.Publish(values);
            return this;
        }

        /// <summary>
        /// Publishes the range.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns></returns>
        public int PublishRange(IEnumerable<IDictionary<string, object>> values)
        {
            // The count covers only the dictionaries that passed the activity filters, so it is 0
            // when values is empty or nothing matches.
            int publishCount = 0;
            // The filter check runs lazily, one dictionary at a time, so an item is published
            // before the next one is tested; a failure part way through leaves the earlier items
            // already published.
            foreach (var dictionary in values
                .Where(x => _activityRequest.Filters.MatchesDictionary(x)))
            {
                // Each item must also be a non-generic IDictionary at run time, as
                // Dictionary<string, object> is; any other implementation makes this cast throw
                // InvalidCastException.
                _activityResponse.Publish((IDictionary)dictionary);
                publishCount++;
            }
            return publishCount;
        }

        /// <summary>
        /// Publishes the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public IExecuteContext Publish(ResponseMetadata value)
        {
            // Null metadata publishes nothing and still returns the context, so a chained call
            // does not have to check for it first.
            if (value != null)
            {
                // Only the request ID is published from the metadata, under the output name
                // "Request ID".
                Publish("Request ID", value.RequestId);
            }

            return this;
        }

        /// <summary>
        /// Logs the information.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="arguments">The arguments.</param>
        public void LogInfo(string message, params object[] arguments)
        {
            _activityLogger.LogInfo(message, arguments);
        }

        #region Amazon Service

        /// <summary>
        /// Allocates the address.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public AllocateAddressResponse AllocateAddress(AllocateAddressRequest request)
        {
            // Every service method below logs before it calls the client, so the log line is
            // written even when the call throws. The log arguments are read from the request, so a
            // null request throws NullReferenceException before the service is reached.
            LogInfo("Allocating Elastic IP address");
            return _amazonClient.AllocateAddress(request);
        }

        /// <summary>
        /// Associates the address.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public AssociateAddressResponse AssociateAddress(AssociateAddressRequest request)
        {
            LogInfo("Calling AssociateAddress");
            return _amazonClient.AssociateAddress(request);
        }

        /// <summary>
        /// Attaches the volume.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public AttachVolumeResponse AttachVolume(AttachVolumeRequest request)
        {
            // Both IDs are read from the request for the log only; the request itself is passed on
            // unchanged.
            LogInfo("Calling AttachVolume with Instance ID {0} and Volume ID {1}.", request.InstanceId, request.VolumeId);
            return _amazonClient.AttachVolume(request);
        }

        /// <summary>
        /// Authorizes the security group ingress.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public AuthorizeSecurityGroupIngressResponse AuthorizeSecurityGroupIngress(AuthorizeSecurityGroupIngressRequest request)
        {
            LogInfo("Calling AuthorizeSecurityGroupIngress");
            return _amazonClient.AuthorizeSecurityGroupIngress(request);
        }

        /// <summary>
        /// Bundles the instance.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public BundleInstanceResponse BundleInstance(BundleInstanceRequest request)
        {
            LogInfo("Calling BundleInstance with Instance {0}.", request.InstanceId);
            return _amazonClient.BundleInstance(request);
        }

        /// <summary>
        /// Cancels the bundle task.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CancelBundleTaskResponse CancelBundleTask(CancelBundleTaskRequest request)
        {
            LogInfo("Calling CancelBundleTask with Bundle ID {0}.", request.BundleId);
            return _amazonClient.CancelBundleTask(request);
        }

        /// <summary>
        /// Confirms the product instance.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ConfirmProductInstanceResponse ConfirmProductInstance(ConfirmProductInstanceRequest request)
        {
            LogInfo("Confirming product instance with product code {0} and instance {1}.", request.ProductCode, request.InstanceId);
            return _amazonClient.ConfirmProductInstance(request);
        }

        /// <summary>
        /// Creates the image.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateImageResponse CreateImage(CreateImageRequest request)
        {
            LogInfo("Calling CreateImage");
            return _amazonClient.CreateImage(request);
        }

        /// <summary>
        /// Creates the key pair.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateKeyPairResponse CreateKeyPair(CreateKeyPairRequest request)
        {
            LogInfo("Creating key pair {0}", request.KeyName);
            return _amazonClient.CreateKeyPair(request);
        }

        /// <summary>
        /// Creates the placement group.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreatePlacementGroupResponse CreatePlacementGroup(CreatePlacementGroupRequest request)
        {
            LogInfo("Calling CreatePlacementGroup");
            return _amazonClient.CreatePlacementGroup(request);
        }

        /// <summary>
        /// Creates the security group.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateSecurityGroupResponse CreateSecurityGroup(CreateSecurityGroupRequest request)
        {
            LogInfo("Calling CreateSecurityGroup");
            return _amazonClient.CreateSecurityGroup(request);
        }

        /// <summary>
        /// Creates the snapshot.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateSnapshotResponse CreateSnapshot(CreateSnapshotRequest request)
        {
            LogInfo("Calling CreateSnapshot with Volume ID {0}.", request.VolumeId);
            return _amazonClient.CreateSnapshot(request);
        }

        /// <summary>
        /// Creates the tags.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateTagsResponse CreateTags(CreateTagsRequest request)
        {
            LogInfo("Calling CreateTags with tags {0}", request.Tags.GetDisplayValue());
            return _amazonClient.CreateTags(request);
        }

        /// <summary>
        /// Creates the volume.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateVolumeResponse CreateVolume(CreateVolumeRequest request)
        {
            LogInfo("Calling CreateVolume.");
            return _amazonClient.CreateVolume(request);
        }

        /// <summary>
        /// Deletes the key pair.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteKeyPairResponse DeleteKeyPair(DeleteKeyPairRequest request)
        {
            LogInfo("Deleting key pair {0}.", request.KeyName);
            return _amazonClient.DeleteKeyPair(request);
        }

        /// <summary>
        /// Deletes the placement group.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeletePlacementGroupResponse DeletePlacementGroup(DeletePlacementGroupRequest request)
        {
            LogInfo("Calling DeletePlacementGroup");
            return _amazonClient.DeletePlacementGroup(request);
        }

        /// <summary>
        /// Deletes the security group.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteSecurityGroupResponse DeleteSecurityGroup(DeleteSecurityGroupRequest request)
        {
            LogInfo("Calling DeleteSecurityGroup");
            return _amazonClient.DeleteSecurityGroup(request);
        }

        /// <summary>
        /// Deletes the snapshot.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteSnapshotResponse DeleteSnapshot(DeleteSnapshotRequest request)
        {
            LogInfo("Calling DeleteSnapshot");
            return _amazonClient.DeleteSnapshot(request);
        }

        /// <summary>
        /// Deletes the tags.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteTagsResponse DeleteTags(DeleteTagsRequest request)
        {
            // Select throws ArgumentNullException when Tags is null, so DeleteTags fails while
            // building the log line, before the service is called.
            LogInfo("Deleting tags {0}.", string.Join(", ", request.Tags.Select(x => x.Key)));
            return _amazonClient.DeleteTags(request);
        }

        /// <summary>
        /// Deletes the volume.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteVolumeResponse DeleteVolume(DeleteVolumeRequest request)
        {
            LogInfo("Deleting volume {0}.", request.VolumeId);
            return _amazonClient.DeleteVolume(request);
        }

        /// <summary>
        /// Deregisters the image.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeregisterImageResponse DeregisterImage(DeregisterImageRequest request)
        {
            LogInfo("Calling DeregisterImage");
            return _amazonClient.DeregisterImage(request);
        }

        /// <summary>
        /// Describes the addresses.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeAddressesResponse DescribeAddresses(DescribeAddressesRequest request)
        {
            LogInfo("Retrieving addresses with filter {0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeAddresses(request);
        }

        /// <summary>
        /// Describes the availability zones.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeAvailabilityZonesResponse DescribeAvailabilityZones(DescribeAvailabilityZonesRequest request)
        {
            LogInfo("Calling DescribeAvailabilityZones");
            return _amazonClient.DescribeAvailabilityZones(request);
        }

        /// <summary>
        /// Describes the bundle tasks.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeBundleTasksResponse DescribeBundleTasks(DescribeBundleTasksRequest request)
        {
            LogInfo("Retrieving bundle tasks with filter {0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeBundleTasks(request);
        }

        /// <summary>
        /// Describes the placement groups.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribePlacementGroupsResponse DescribePlacementGroups(DescribePlacementGroupsRequest request)
        {
            LogInfo("Calling DescribePlacementGroups with Filter={0}", request.Filters.GetDisplayValue());
            return _amazonClient.DescribePlacementGroups(request);
        }

        /// <summary>
        /// Describes the snapshot attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeSnapshotAttributeResponse DescribeSnapshotAttribute(DescribeSnapshotAttributeRequest request)
        {
            LogInfo("Calling DescribeSnapshotAttribute with SnapshotId={0}", request.SnapshotId);
            return _amazonClient.DescribeSnapshotAttribute(request);
        }

        /// <summary>
        /// Describes the image attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeImageAttributeResponse DescribeImageAttribute(DescribeImageAttributeRequest request)
        {
            LogInfo("Calling DescribeImageAttribute with ImageId = {0}", request.ImageId);
            return _amazonClient.DescribeImageAttribute(request);
        }

        /// <summary>
        /// Describes the images.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeImagesResponse DescribeImages(DescribeImagesRequest request)
        {
            LogInfo("Retrieving images with filter {0}", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeImages(request);
        }

        /// <summary>
        /// Describes the instance status.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeInstanceStatusResponse DescribeInstanceStatus(DescribeInstanceStatusRequest request)
        {
            LogInfo("Calling DescribeInstanceStatus with Filter={0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeInstanceStatus(request);
        }

        /// <summary>
        /// Reports the instance status.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ReportInstanceStatusResponse ReportInstanceStatus(ReportInstanceStatusRequest request)
        {
            // Only the first instance is named in the log, even when the request lists several; an
            // empty list logs null here.
            LogInfo("Calling ReportInstanceStatus with InstanceId={0}", request.Instances.FirstOrDefault());
            return _amazonClient.ReportInstanceStatus(request);
        }

        /// <summary>
        /// Describes the instances.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeInstancesResponse DescribeInstances(DescribeInstancesRequest request)
        {
            LogInfo("Calling DescribeInstances with Filter={0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeInstances(request);
        }

        /// <summary>
        /// Describes the regions.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeRegionsResponse DescribeRegions(DescribeRegionsRequest request)
        {
            LogInfo("Calling describe regions with Filter={0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeRegions(request);
        }

        /// <summary>
        /// Describes the reserved instances.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeReservedInstancesResponse DescribeReservedInstances(DescribeReservedInstancesRequest request)
        {
            LogInfo("Calling DescribeReservedInstances with Filter={0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeReservedInstances(request);
        }

        /// <summary>
        /// Describes the reserved instances offerings.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeReservedInstancesOfferingsResponse DescribeReservedInstancesOfferings(DescribeReservedInstancesOfferingsRequest request)
        {
            LogInfo("Calling DescribeReservedInstancesOfferings with Filter={0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeReservedInstancesOfferings(request);
        }

        /// <summary>
        /// Describes the key pairs.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeKeyPairsResponse DescribeKeyPairs(DescribeKeyPairsRequest request)
        {
            LogInfo("Calling DescribeKeyPairs with Filter={0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeKeyPairs(request);
        }

        /// <summary>
        /// Describes the security groups.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeSecurityGroupsResponse DescribeSecurityGroups(DescribeSecurityGroupsRequest request)
        {
            LogInfo("Calling DescribeSecurityGroups with Filter={0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeSecurityGroups(request);
        }

        /// <summary>
        /// Describes the snapshots.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeSnapshotsResponse DescribeSnapshots(DescribeSnapshotsRequest request)
        {
            LogInfo("Calling DescribeSnapshots with Filter={0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeSnapshots(request);
        }

        /// <summary>
        /// Describes the tags.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeTagsResponse DescribeTags(DescribeTagsRequest request)
        {
            LogInfo("Calling DescribeTags with Filter={0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeTags(request);
        }

        /// <summary>
        /// Describes the volumes.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeVolumesResponse DescribeVolumes(DescribeVolumesRequest request)
        {
            LogInfo("Retrieving volumes with filter {0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeVolumes(request);
        }

        /// <summary>
        /// Detaches the volume.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DetachVolumeResponse DetachVolume(DetachVolumeRequest request)
        {
            LogInfo("Calling DetachVolume with VolumeId={0}.", request.VolumeId);
            return _amazonClient.DetachVolume(request);
        }

        /// <summary>
        /// Disassociates the address.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DisassociateAddressResponse DisassociateAddress(DisassociateAddressRequest request)
        {
            LogInfo("Calling DisassociateAddress with AssociateionId={0} and PublicIp={1}", request.AssociationId, request.PublicIp);
            return _amazonClient.DisassociateAddress(request);
        }

        /// <summary>
        /// Gets the password data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetPasswordDataResponse GetPasswordData(GetPasswordDataRequest request)
        {
            LogInfo("Calling GetPasswordData");
            return _amazonClient.GetPasswordData(request);
        }

        /// <summary>
        /// Gets the console output.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetConsoleOutputResponse GetConsoleOutput(GetConsoleOutputRequest request)
        {
            LogInfo("Calling GetConsoleOutput with InstanceId={0}", request.InstanceId);
            return _amazonClient.GetConsoleOutput(request);
        }

        /// <summary>
        /// Imports the key pair.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ImportKeyPairResponse ImportKeyPair(ImportKeyPairRequest request)
        {
            LogInfo("Calling ImportKeyPair");
            return _amazonClient.ImportKeyPair(request);
        }

        /// <summary>
        /// Modifies the snapshot attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ModifySnapshotAttributeResponse ModifySnapshotAttribute(ModifySnapshotAttributeRequest request)
        {
            LogInfo("ModifySnapshotAttribute");
            return _amazonClient.ModifySnapshotAttribute(request);
        }

        /// <summary>
        /// Modifies the image attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ModifyImageAttributeResponse ModifyImageAttribute(ModifyImageAttributeRequest request)
        {
            LogInfo("Calling ModifyImageAttribute");
            return _amazonClient.ModifyImageAttribute(request);
        }

        /// <summary>
        /// Purchases the reserved instances offering.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public PurchaseReservedInstancesOfferingResponse PurchaseReservedInstancesOffering(PurchaseReservedInstancesOfferingRequest request)
        {
            LogInfo("Calling PurchaseReservedInstancesOffering");
            return _amazonClient.PurchaseReservedInstancesOffering(request);
        }

        /// <summary>
        /// Reboots the instances.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public RebootInstancesResponse RebootInstances(RebootInstancesRequest request)
        {
            LogInfo("Calling RebootInstance with InstancesId={0}.", request.InstanceIds.ToCsv());
            return _amazonClient.RebootInstances(request);
        }

        /// <summary>
        /// Registers the image.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public RegisterImageResponse RegisterImage(RegisterImageRequest request)
        {
            LogInfo("Calling RegisterImage with Name={0}.", request.Name);
            return _amazonClient.RegisterImage(request);
        }

        /// <summary>
        /// Releases the address.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ReleaseAddressResponse ReleaseAddress(ReleaseAddressRequest request)
        {
            LogInfo("Calling ReleaseAddress with AllocationId={0}, PublicIp={1}", request.AllocationId, request.PublicIp);
            return _amazonClient.ReleaseAddress(request);
        }

        /// <summary>
        /// Resets the snapshot attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ResetSnapshotAttributeResponse ResetSnapshotAttribute(ResetSnapshotAttributeRequest request)
        {
            LogInfo("Calling ResetSnapshotAttribute with SnapshotId={0} and Attribute={1}.", request.SnapshotId, request.Attribute);
            return _amazonClient.ResetSnapshotAttribute(request);
        }

        /// <summary>
        /// Resets the image attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ResetImageAttributeResponse ResetImageAttribute(ResetImageAttributeRequest request)
        {
            LogInfo("Resetting {0} attribute of image {1}.", request.Attribute, request.ImageId);
            return _amazonClient.ResetImageAttribute(request);
        }

        /// <summary>
        /// Revokes the security group ingress.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public RevokeSecurityGroupIngressResponse RevokeSecurityGroupIngress(RevokeSecurityGroupIngressRequest request)
        {
            LogInfo("Calling RevokeSecurityGroupIngress with GroupId={0}.", request.GroupId);
            return _amazonClient.RevokeSecurityGroupIngress(request);
        }

        /// <summary>
        /// Runs the instances.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public RunInstancesResponse RunInstances(RunInstancesRequest request)
        {
            LogInfo("Calling RunInstances with ImageId={0}.", request.ImageId);
            return _amazonClient.RunInstances(request);
        }

        /// <summary>
        /// Stops the instances.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public StopInstancesResponse StopInstances(StopInstancesRequest request)
        {
            LogInfo("Calling StopInstances with InstanceId={0}.", request.InstanceIds.ToCsv());
            return _amazonClient.StopInstances(request);
        }

        /// <summary>
        /// Starts the instances.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public StartInstancesResponse StartInstances(StartInstancesRequest request)
        {
            LogInfo("Calling StartInstances with InstanceId={0}.", request.InstanceIds.ToCsv());
            return _amazonClient.StartInstances(request);
        }

        /// <summary>
        /// Modifies the instance attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ModifyInstanceAttributeResponse ModifyInstanceAttribute(ModifyInstanceAttributeRequest request)
        {
            LogInfo("Calling ModifyInstanceAttribute with InstanceId={0}.", request.InstanceId);
            return _amazonClient.ModifyInstanceAttribute(request);
        }

        /// <summary>
        /// Resets the instance attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ResetInstanceAttributeResponse ResetInstanceAttribute(ResetInstanceAttributeRequest request)
        {
            LogInfo("Calling ResetInstanceAttribute with InstanceId={0}.", request.InstanceId);
            return _amazonClient.ResetInstanceAttribute(request);
        }

        /// <summary>
        /// Describes the instance attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeInstanceAttributeResponse DescribeInstanceAttribute(DescribeInstanceAttributeRequest request)
        {
            LogInfo("Calling DescribeInstanceAttribute with InstanceId={0}.", request.InstanceId);
            return _amazonClient.DescribeInstanceAttribute(request);
        }

        /// <summary>
        /// Terminates the instances.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public TerminateInstancesResponse TerminateInstances(TerminateInstancesRequest request)
        {
            LogInfo("Calling TerminateInstances with InstanceId={0}.", request.InstanceIds.ToCsv());
            return _amazonClient.TerminateInstances(request);
        }

        /// <summary>
        /// Monitors the instances.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public MonitorInstancesResponse MonitorInstances(MonitorInstancesRequest request)
        {
            LogInfo("Calling MonitorInstances with InstanceId={0}.", request.InstanceIds.ToCsv());
            return _amazonClient.MonitorInstances(request);
        }

        /// <summary>
        /// Unmonitors the instances.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UnmonitorInstancesResponse UnmonitorInstances(UnmonitorInstancesRequest request)
        {
            LogInfo("Calling UnmonitorInstances with Instanceid={0}.", request.InstanceIds.ToCsv());
            return _amazonClient.UnmonitorInstances(request);
        }

        /// <summary>
        /// Describes the vpn connections.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeVpnConnectionsResponse DescribeVpnConnections(DescribeVpnConnectionsRequest request)
        {
            LogInfo("Calling DescribeVpnConnections with filter {0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeVpnConnections(request);
        }

        /// <summary>
        /// Describes the subnets.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeSubnetsResponse DescribeSubnets(DescribeSubnetsRequest request)
        {
            LogInfo("Retrieving subnets with filter {0}", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeSubnets(request);
        }

        /// <summary>
        /// Detaches the vpn gateway.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DetachVpnGatewayResponse DetachVpnGateway(DetachVpnGatewayRequest request)
        {
            LogInfo("Calling DetachVpnGateway with VPN Gateway ID = {0}, VPC ID = {1}.", request.VpnGatewayId, request.VpcId);
            return _amazonClient.DetachVpnGateway(request);
        }

        /// <summary>
        /// Describes the VPCs.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeVpcsResponse DescribeVpcs(DescribeVpcsRequest request)
        {
            LogInfo("Calling DescribeVpcs with filter {0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeVpcs(request);
        }

        /// <summary>
        /// Deletes the customer gateway.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteCustomerGatewayResponse DeleteCustomerGateway(DeleteCustomerGatewayRequest request)
        {
            LogInfo("Calling DeleteCustomerGateway with ID {0}.", request.CustomerGatewayId);
            return _amazonClient.DeleteCustomerGateway(request);
        }

        /// <summary>
        /// Attaches the vpn gateway.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public AttachVpnGatewayResponse AttachVpnGateway(AttachVpnGatewayRequest request)
        {
            LogInfo("Calling AttachVpnGateway with VPC ID = {0}, VPN Gateway ID = {1}", request.VpcId, request.VpnGatewayId);
            return _amazonClient.AttachVpnGateway(request);
        }

        /// <summary>
        /// Deletes the DHCP options.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteDhcpOptionsResponse DeleteDhcpOptions(DeleteDhcpOptionsRequest request)
        {
            LogInfo("Calling DeleteDhcpOptions with DhcpOptionsId={0}.", request.DhcpOptionsId);
            return _amazonClient.DeleteDhcpOptions(request);
        }

        /// <summary>
        /// Deletes the subnet.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteSubnetResponse DeleteSubnet(DeleteSubnetRequest request)
        {
            LogInfo("Calling DeleteSubnet with SubnetId={0}.", request.SubnetId);
            return _amazonClient.DeleteSubnet(request);
        }

        /// <summary>
        /// Creates the VPC.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateVpcResponse CreateVpc(CreateVpcRequest request)
        {
            LogInfo("Calling CreateVpc with CIDR = {0}.", request.CidrBlock);
            return _amazonClient.CreateVpc(request);
        }

        /// <summary>
        /// Creates the customer gateway.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateCustomerGatewayResponse CreateCustomerGateway(CreateCustomerGatewayRequest request)
        {
            LogInfo("Calling CreateCustomerGateway with IP {0}.", request.PublicIp);
            return _amazonClient.CreateCustomerGateway(request);
        }

        /// <summary>
        /// Creates the vpn gateway.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateVpnGatewayResponse CreateVpnGateway(CreateVpnGatewayRequest request)
        {
            LogInfo("Calling CreateVpnGateway.");
            return _amazonClient.CreateVpnGateway(request);
        }

        /// <summary>
        /// Deletes the VPC.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteVpcResponse DeleteVpc(DeleteVpcRequest request)
        {
            LogInfo("Calling DeleteVpc with VPC ID = {0}.", request.VpcId);
            return _amazonClient.DeleteVpc(request);
        }

        /// <summary>
        /// Associates the DHCP options.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public AssociateDhcpOptionsResponse AssociateDhcpOptions(AssociateDhcpOptionsRequest request)
        {
            LogInfo("Calling AssociateDhcpOptions with VPC ID {0} and DHCP Options ID {1}.", request.VpcId, request.DhcpOptionsId);
            return _amazonClient.AssociateDhcpOptions(request);
        }

        /// <summary>
        /// Describes the vpn gateways.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeVpnGatewaysResponse DescribeVpnGateways(DescribeVpnGatewaysRequest request)
        {
            LogInfo("Retrieving VPN gateways with filter {0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeVpnGateways(request);
        }

        /// <summary>
        /// Creates the subnet.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateSubnetResponse CreateSubnet(CreateSubnetRequest request)
        {
            LogInfo("Calling CreateSubnet");
            return _amazonClient.CreateSubnet(request);
        }

        /// <summary>
        /// Deletes the vpn connection.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteVpnConnectionResponse DeleteVpnConnection(DeleteVpnConnectionRequest request)
        {
            LogInfo("Calling DeleteVpnConnection with VPN Connection ID = {0}.", request.VpnConnectionId);
            return _amazonClient.DeleteVpnConnection(request);
        }

        /// <summary>
        /// Deletes the vpn gateway.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteVpnGatewayResponse DeleteVpnGateway(DeleteVpnGatewayRequest request)
        {
            LogInfo("Calling DeleteVpnGateway with VPN Gateway ID {0}.", request.VpnGatewayId);
            return _amazonClient.DeleteVpnGateway(request);
        }

        /// <summary>
        /// Describes the customer gateways.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeCustomerGatewaysResponse DescribeCustomerGateways(DescribeCustomerGatewaysRequest request)
        {
            LogInfo("Retrieving customer gateways with filter {0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeCustomerGateways(request);
        }

        /// <summary>
        /// Creates the vpn connection.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateVpnConnectionResponse CreateVpnConnection(CreateVpnConnectionRequest request)
        {
            LogInfo("Calling CreateVpnConnection with Customer Gateway ID {0} and VPN Gateway {1}.", request.CustomerGatewayId, request.VpnGatewayId);
            return _amazonClient.CreateVpnConnection(request);
        }

        /// <summary>
        /// Describes the DHCP options.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeDhcpOptionsResponse DescribeDhcpOptions(DescribeDhcpOptionsRequest request)
        {
            LogInfo("Calling DescribeDhcpOptions with Filter={0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeDhcpOptions(request);
        }

        /// <summary>
        /// Creates the DHCP options.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateDhcpOptionsResponse CreateDhcpOptions(CreateDhcpOptionsRequest request)
        {
            LogInfo("Calling CreateDhcpOptions");
            return _amazonClient.CreateDhcpOptions(request);
        }

        /// <summary>
        /// Requests the spot instances.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public RequestSpotInstancesResponse RequestSpotInstances(RequestSpotInstancesRequest request)
        {
            LogInfo("Calling RequestSpotInstances");
            return _amazonClient.RequestSpotInstances(request);
        }

        /// <summary>
        /// Describes the spot instance requests.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeSpotInstanceRequestsResponse DescribeSpotInstanceRequests(DescribeSpotInstanceRequestsRequest request)
        {
            LogInfo("Calling DescribeSpotInstanceRequests");
            return _amazonClient.DescribeSpotInstanceRequests(request);
        }

        /// <summary>
        /// Cancels the spot instance requests.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CancelSpotInstanceRequestsResponse CancelSpotInstanceRequests(CancelSpotInstanceRequestsRequest request)
        {
            LogInfo("Calling CancelSpotInstanceRequests");
            return _amazonClient.CancelSpotInstanceRequests(request);
        }

        /// <summary>
        /// Describes the spot price history.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeSpotPriceHistoryResponse DescribeSpotPriceHistory(DescribeSpotPriceHistoryRequest request)
        {
            LogInfo("Calling DescribeSpotPriceHistory");
            return _amazonClient.DescribeSpotPriceHistory(request);
        }

        /// <summary>
        /// Creates the spot datafeed subscription.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateSpotDatafeedSubscriptionResponse CreateSpotDatafeedSubscription(CreateSpotDatafeedSubscriptionRequest request)
        {
            LogInfo("Calling CreateSpotDatafeedSubscription");
            return _amazonClient.CreateSpotDatafeedSubscription(request);
        }

        /// <summary>
        /// Describes the spot datafeed subscription.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeSpotDatafeedSubscriptionResponse DescribeSpotDatafeedSubscription(DescribeSpotDatafeedSubscriptionRequest request)
        {
            LogInfo("Calling DescribeSpotDatafeedSubscription");
            return _amazonClient.DescribeSpotDatafeedSubscription(request);
        }

        /// <summary>
        /// Deletes the spot datafeed subscription.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteSpotDatafeedSubscriptionResponse DeleteSpotDatafeedSubscription(DeleteSpotDatafeedSubscriptionRequest request)
        {
            LogInfo("Calling DeleteSpotDatafeedSubscription");
            return _amazonClient.DeleteSpotDatafeedSubscription(request);
        }

        /// <summary>
        /// Cancels the conversion task.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CancelConversionTaskResponse CancelConversionTask(CancelConversionTaskRequest request)
        {
            LogInfo("Calling CancelConversionTask");
            return _amazonClient.CancelConversionTask(request);
        }

        /// <summary>
        /// Describes the conversion tasks.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeConversionTasksResponse DescribeConversionTasks(DescribeConversionTasksRequest request)
        {
            LogInfo("Calling DescribeConversionTasks");
            return _amazonClient.DescribeConversionTasks(request);
        }

        /// <summary>
        /// Imports the instance.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ImportInstanceResponse ImportInstance(ImportInstanceRequest request)
        {
            LogInfo("Calling ImportInstance");
            return _amazonClient.ImportInstance(request);
        }

        /// <summary>
        /// Imports the volume.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ImportVolumeResponse ImportVolume(ImportVolumeRequest request)
        {
            LogInfo("Calling ImportVolume");
            return _amazonClient.ImportVolume(request);
        }

        /// <summary>
        /// Authorizes the security group egress.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public AuthorizeSecurityGroupEgressResponse AuthorizeSecurityGroupEgress(AuthorizeSecurityGroupEgressRequest request)
        {
            LogInfo("Calling AuthorizeSecurityGroupEgress");
            return _amazonClient.AuthorizeSecurityGroupEgress(request);
        }

        /// <summary>
        /// Revokes the security group egress.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public RevokeSecurityGroupEgressResponse RevokeSecurityGroupEgress(RevokeSecurityGroupEgressRequest request)
        {
            LogInfo("Calling RevokeSecurityGroupEgress");
            return _amazonClient.RevokeSecurityGroupEgress(request);
        }

        /// <summary>
        /// Creates the internet gateway.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateInternetGatewayResponse CreateInternetGateway(CreateInternetGatewayRequest request)
        {
            LogInfo("Creating Internet gateway");
            return _amazonClient.CreateInternetGateway(request);
        }

        /// <summary>
        /// Describes the internet gateways.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeInternetGatewaysResponse DescribeInternetGateways(DescribeInternetGatewaysRequest request)
        {
            LogInfo("Retrieving Internet gateways with filter {0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeInternetGateways(request);
        }

        /// <summary>
        /// Deletes the internet gateway.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteInternetGatewayResponse DeleteInternetGateway(DeleteInternetGatewayRequest request)
        {
            LogInfo("Deleting Internet gateway with ID {0}.", request.InternetGatewayId);
            return _amazonClient.DeleteInternetGateway(request);
        }

        /// <summary>
        /// Attaches the internet gateway.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public AttachInternetGatewayResponse AttachInternetGateway(AttachInternetGatewayRequest request)
        {
            LogInfo("Calling AttachInternetGateway");
            return _amazonClient.AttachInternetGateway(request);
        }

        /// <summary>
        /// Detaches the internet gateway.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DetachInternetGatewayResponse DetachInternetGateway(DetachInternetGatewayRequest request)
        {
            LogInfo("Calling DetachInternetGateway");
            return _amazonClient.DetachInternetGateway(request);
        }

        /// <summary>
        /// Creates the route table.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateRouteTableResponse CreateRouteTable(CreateRouteTableRequest request)
        {
            LogInfo("Calling CreateRouteTable");
            return _amazonClient.CreateRouteTable(request);
        }

        /// <summary>
        /// Describes the route tables.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeRouteTablesResponse DescribeRouteTables(DescribeRouteTablesRequest request)
        {
            LogInfo("Calling DescribeRouteTables");
            return _amazonClient.DescribeRouteTables(request);
        }

        /// <summary>
        /// Deletes the route table.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteRouteTableResponse DeleteRouteTable(DeleteRouteTableRequest request)
        {
            LogInfo("Calling DeleteRouteTable");
            return _amazonClient.DeleteRouteTable(request);
        }

        /// <summary>
        /// Associates the route table.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public AssociateRouteTableResponse AssociateRouteTable(AssociateRouteTableRequest request)
        {
            LogInfo("Calling AssociateRouteTable");
            return _amazonClient.AssociateRouteTable(request);
        }

        /// <summary>
        /// Replaces the route table association.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ReplaceRouteTableAssociationResponse ReplaceRouteTableAssociation(ReplaceRouteTableAssociationRequest request)
        {
            LogInfo("Calling ReplaceRouteTableAssociation");
            return _amazonClient.ReplaceRouteTableAssociation(request);
        }

        /// <summary>
        /// Disassociates the route table.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DisassociateRouteTableResponse DisassociateRouteTable(DisassociateRouteTableRequest request)
        {
            LogInfo("Calling DisassociateRouteTable");
            return _amazonClient.DisassociateRouteTable(request);
        }

        /// <summary>
        /// Creates the route.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateRouteResponse CreateRoute(CreateRouteRequest request)
        {
            LogInfo("Calling CreateRoute");
            return _amazonClient.CreateRoute(request);
        }

        /// <summary>
        /// Replaces the route.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ReplaceRouteResponse ReplaceRoute(ReplaceRouteRequest request)
        {
            LogInfo("Calling ReplaceRoute");
            return _amazonClient.ReplaceRoute(request);
        }

        /// <summary>
        /// Deletes the route.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteRouteResponse DeleteRoute(DeleteRouteRequest request)
        {
            LogInfo("Calling DeleteRoute");
            return _amazonClient.DeleteRoute(request);
        }

        /// <summary>
        /// Creates the network acl.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateNetworkAclResponse CreateNetworkAcl(CreateNetworkAclRequest request)
        {
            LogInfo("Calling CreateNetworkAcl");
            return _amazonClient.CreateNetworkAcl(request);
        }

        /// <summary>
        /// Describes the network acls.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeNetworkAclsResponse DescribeNetworkAcls(DescribeNetworkAclsRequest request)
        {
            LogInfo("Calling DescribeNetworkAcls");
            return _amazonClient.DescribeNetworkAcls(request);
        }

        /// <summary>
        /// Deletes the network acl.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteNetworkAclResponse DeleteNetworkAcl(DeleteNetworkAclRequest request)
        {
            LogInfo("Calling DeleteNetworkAcl");
            return _amazonClient.DeleteNetworkAcl(request);
        }

        /// <summary>
        /// Replaces the network acl association.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ReplaceNetworkAclAssociationResponse ReplaceNetworkAclAssociation(ReplaceNetworkAclAssociationRequest request)
        {
            LogInfo("Calling ReplaceNetworkAclAssociation");
            return _amazonClient.ReplaceNetworkAclAssociation(request);
        }

        /// <summary>
        /// Creates the network acl entry.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateNetworkAclEntryResponse CreateNetworkAclEntry(CreateNetworkAclEntryRequest request)
        {
            LogInfo("Calling CreateNetworkAclEntry");
            return _amazonClient.CreateNetworkAclEntry(request);
        }

        /// <summary>
        /// Replaces the network acl entry.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ReplaceNetworkAclEntryResponse ReplaceNetworkAclEntry(ReplaceNetworkAclEntryRequest request)
        {
            LogInfo("Calling ReplaceNetworkAclEntry");
            return _amazonClient.ReplaceNetworkAclEntry(request);
        }

        /// <summary>
        /// Deletes the network acl entry.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteNetworkAclEntryResponse DeleteNetworkAclEntry(DeleteNetworkAclEntryRequest request)
        {
            LogInfo("Calling DeleteNetworkAclEntry");
            return _amazonClient.DeleteNetworkAclEntry(request);
        }

        /// <summary>
        /// Attaches the network interface.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public AttachNetworkInterfaceResponse AttachNetworkInterface(AttachNetworkInterfaceRequest request)
        {
            LogInfo("Calling AttachNetworkInterface");
            return _amazonClient.AttachNetworkInterface(request);
        }

        /// <summary>
        /// Creates the network interface.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateNetworkInterfaceResponse CreateNetworkInterface(CreateNetworkInterfaceRequest request)
        {
            LogInfo("Calling CreateNetworkInterface");
            return _amazonClient.CreateNetworkInterface(request);
        }

        /// <summary>
        /// Deletes the network interface.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteNetworkInterfaceResponse DeleteNetworkInterface(DeleteNetworkInterfaceRequest request)
        {
            LogInfo("Calling DeleteNetworkInterface");
            return _amazonClient.DeleteNetworkInterface(request);
        }

        /// <summary>
        /// Describes the network interface attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeNetworkInterfaceAttributeResponse DescribeNetworkInterfaceAttribute(DescribeNetworkInterfaceAttributeRequest request)
        {
            LogInfo("Calling DescribeNetworkInterfaceAttribute");
            return _amazonClient.DescribeNetworkInterfaceAttribute(request);
        }

        /// <summary>
        /// Describes the network interfaces.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeNetworkInterfacesResponse DescribeNetworkInterfaces(DescribeNetworkInterfacesRequest request)
        {
            LogInfo("Retrieving network interfaces with filter {0}.", request.Filters.GetDisplayValue());
            return _amazonClient.DescribeNetworkInterfaces(request);
        }

        /// <summary>
        /// Detaches the network interface.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DetachNetworkInterfaceResponse DetachNetworkInterface(DetachNetworkInterfaceRequest request)
        {
            LogInfo("Calling DetachNetworkInterface");
            return _amazonClient.DetachNetworkInterface(request);
        }

        /// <summary>
        /// Modifies the network interface attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ModifyNetworkInterfaceAttributeResponse ModifyNetworkInterfaceAttribute(ModifyNetworkInterfaceAttributeRequest request)
        {
            LogInfo("Calling ModifyNetworkInterfaceAttribute");
            return _amazonClient.ModifyNetworkInterfaceAttribute(request);
        }

        /// <summary>
        /// Resets the network interface attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ResetNetworkInterfaceAttributeResponse ResetNetworkInterfaceAttribute(ResetNetworkInterfaceAttributeRequest request)
        {
            LogInfo("Calling ResetNetworkInterfaceAttribute");
            return _amazonClient.ResetNetworkInterfaceAttribute(request);
        }

        /// <summary>
        /// Describes the volume status.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeVolumeStatusResponse DescribeVolumeStatus(DescribeVolumeStatusRequest request)
        {
            LogInfo("Calling DescribeVolumeStatus");
            return _amazonClient.DescribeVolumeStatus(request);
        }

        /// <summary>
        /// Enables the volume io.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public EnableVolumeIOResponse EnableVolumeIO(EnableVolumeIORequest request)
        {
            LogInfo("Calling EnableVolumeIO");
            return _amazonClient.EnableVolumeIO(request);
        }

        /// <summary>
        /// Modifies the volume attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ModifyVolumeAttributeResponse ModifyVolumeAttribute(ModifyVolumeAttributeRequest request)
        {
            LogInfo("Calling ModifyVolumeAttribute");
            return _amazonClient.ModifyVolumeAttribute(request);
        }

        /// <summary>
        /// Describes the volume attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeVolumeAttributeResponse DescribeVolumeAttribute(DescribeVolumeAttributeRequest request)
        {
            LogInfo("Calling DescribeVolumeAttribute");
            return _amazonClient.DescribeVolumeAttribute(request);
        }

        /// <summary>
        /// Assigns the private ip addresses.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public AssignPrivateIpAddressesResponse AssignPrivateIpAddresses(AssignPrivateIpAddressesRequest request)
        {
            LogInfo("Calling AssignPrivateIpAddresses");
            return _amazonClient.AssignPrivateIpAddresses(request);
        }

        /// <summary>
        /// Unassigns the private ip addresses.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UnassignPrivateIpAddressesResponse UnassignPrivateIpAddresses(UnassignPrivateIpAddressesRequest request)
        {
            LogInfo("Calling UnassignPrivateIpAddresses");
            return _amazonClient.UnassignPrivateIpAddresses(request);
        }

        /// <summary>
        /// Creates the vpn connection route.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateVpnConnectionRouteResponse CreateVpnConnectionRoute(CreateVpnConnectionRouteRequest request)
        {
            LogInfo("Calling CreateVpnConnectionRoute");
            return _amazonClient.CreateVpnConnectionRoute(request);
        }

        /// <summary>
        /// Deletes the vpn connection route.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteVpnConnectionRouteResponse DeleteVpnConnectionRoute(DeleteVpnConnectionRouteRequest request)
        {
            LogInfo("Calling DeleteVpnConnectionRoute");
            return _amazonClient.DeleteVpnConnectionRoute(request);
        }

        /// <summary>
        /// Enables the VGW route propagation.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public EnableVgwRoutePropagationResponse EnableVgwRoutePropagation(EnableVgwRoutePropagationRequest request)
        {
            LogInfo("Calling EnableVgwRoutePropagation");
            return _amazonClient.EnableVgwRoutePropagation(request);
        }

        /// <summary>
        /// Disables the VGW route propagation.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DisableVgwRoutePropagationResponse DisableVgwRoutePropagation(DisableVgwRoutePropagationRequest request)
        {
            LogInfo("Calling DisableVgwRoutePropagation");
            return _amazonClient.DisableVgwRoutePropagation(request);
        }

        /// <summary>
        /// Cancels the reserved instances listing.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CancelReservedInstancesListingResponse CancelReservedInstancesListing(CancelReservedInstancesListingRequest request)
        {
            LogInfo("Calling CancelReservedInstancesListing");
            return _amazonClient.CancelReservedInstancesListing(request);
        }

        /// <summary>
        /// Creates the reserved instances listing.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateReservedInstancesListingResponse CreateReservedInstancesListing(CreateReservedInstancesListingRequest request)
        {
            LogInfo("Calling CreateReservedInstancesListing");
            return _amazonClient.CreateReservedInstancesListing(request);
        }

        /// <summary>
        /// Describes the reserved instances listings.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeReservedInstancesListingsResponse DescribeReservedInstancesListings(DescribeReservedInstancesListingsRequest request)
        {
            LogInfo("Calling DescribeReservedInstancesListings");
            return _amazonClient.DescribeReservedInstancesListings(request);
        }

        /// <summary>
        /// Copies the snapshot.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CopySnapshotResponse CopySnapshot(CopySnapshotRequest request)
        {
            LogInfo("Calling CopySnapshot with Snapshot ID {0}.", request.SourceSnapshotId);
            return _amazonClient.CopySnapshot(request);
        }

        /// <summary>
        /// Copies the image.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CopyImageResponse CopyImage(CopyImageRequest request)
        {
            LogInfo("Copying source image {0}.", request.SourceImageId);
            return _amazonClient.CopyImage(request);
        }

        /// <summary>
        /// Describes the VPC attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeVpcAttributeResponse DescribeVpcAttribute(DescribeVpcAttributeRequest request)
        {
            LogInfo("Calling DescribeVpcAttribute");
            return _amazonClient.DescribeVpcAttribute(request);
        }

        /// <summary>
        /// Modifies the VPC attribute.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public ModifyVpcAttributeResponse ModifyVpcAttribute(ModifyVpcAttributeRequest request)
        {
            // The two flags are logged as they stand on the request, so a flag that is not set
            // shows as empty in the log.
            LogInfo("Calling ModifyVpcAttribute with Enable DNS Support = {0}, Enable DNS Hostnames = {1}.", request.EnableDnsSupport, request.EnableDnsHostnames);
            return _amazonClient.ModifyVpcAttribute(request);
        }

        /// <summary>
        /// Describes the account attributes.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DescribeAccountAttributesResponse DescribeAccountAttributes(DescribeAccountAttributesRequest request)
        {
            LogInfo("Calling DescribeAccountAttributes");
            return _amazonClient.DescribeAccountAttributes(request);
        }
        #endregion

    }
}
