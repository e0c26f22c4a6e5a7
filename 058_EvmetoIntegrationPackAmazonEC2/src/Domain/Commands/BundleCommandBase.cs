/*
 * Shared publishing helpers for bundle-task commands turn BundleTask results into the outputs a
 * derived command declared. One path publishes a whole collection as one dictionary per task.
 * Another path publishes a single task's fields as separate outputs and descends through Storage
 * into S3Storage. A null check at each level means an absent part publishes nothing.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public abstract class BundleCommandBase : CommandBase
    {
        /// <summary>
        /// Returns how many tasks were published. A null collection returns 0 and publishes
        /// nothing, and an empty collection also returns 0.
        /// </summary>
        protected int Publish(IExecuteContext context, IEnumerable<BundleTask> bundleTasks)
        {
            if (bundleTasks == null)
            {
                return 0;
            }

            int itemsPublished = 0;
            foreach (BundleTask bundleTask in bundleTasks)
            {
                context.Publish(ToDictionary(bundleTask));
                itemsPublished++;
            }

            return itemsPublished;
        }

        /// <summary>
        /// Builds one row per task. The S3 and error keys are added only when those parts exist, so
        /// rows can have different key sets.
        /// </summary>
        private static IDictionary ToDictionary(BundleTask source)
        {
            var result = new Dictionary<string, object>
            {
                {"Instance ID", source.InstanceId},
                {"Bundle ID", source.BundleId},
                {"State", source.State},
                {"Started", source.StartTime},
                {"Updated", source.UpdateTime},
                {"Progress", source.Progress}
            };

            // Storage and its S3 part must both be present before Bucket and Prefix are read.
            if (source.Storage != null && source.Storage.S3 != null)
            {
                result["S3 Bucket"] = source.Storage.S3.Bucket;
                result["S3 Prefix"] = source.Storage.S3.Prefix;
            }

            // Error code and message are added only for a task that reports a BundleTaskError.
            if (source.BundleTaskError != null)
            {
                result["Error Code"] = source.BundleTaskError.Code;
                result["Error Message"] = source.BundleTaskError.Message;
            }

            return result;
        }

        /// <summary>
        /// Publishes the fields one at a time through the fluent chain instead of as a dictionary.
        /// It then passes Storage on, so the S3 access key, policy and signature are published as
        /// well.
        /// </summary>
        protected static void Publish(IExecuteContext context, BundleTask bundleTask)
        {
            if (bundleTask == null)
            {
                return;
            }

            context
                .Publish("Instance ID", bundleTask.InstanceId)
                .Publish("Bundle ID", bundleTask.BundleId)
                .Publish("State", bundleTask.State)
                .Publish("Started", bundleTask.StartTime)
                .Publish("Updated", bundleTask.UpdateTime);
            Publish(context, bundleTask.Storage);
        }

        protected static void Publish(IExecuteContext context, Storage storage)
        {
            if (storage == null)
            {
                return;
            }

            Publish(context, storage.S3);
        }

        protected static void Publish(IExecuteContext context, S3Storage s3)
        {
            if (s3 == null)
            {
                return;
            }

            context
                .Publish("S3 AWS Access Key ID", s3.AWSAccessKeyId)
                .Publish("S3 Bucket", s3.Bucket)
                .Publish("S3 Prefix", s3.Prefix)
                .Publish("S3 Upload Policy", s3.UploadPolicy == null ? null : Convert.ToBase64String(s3.UploadPolicy.ToArray()))
                .Publish("S3 Upload Policy Signature", s3.UploadPolicySignature);
        }
    }
}
