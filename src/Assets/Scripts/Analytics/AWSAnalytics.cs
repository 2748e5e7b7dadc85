/*
 * A component that builds an AWS-backed analytics service from its public fields. Init turns the
 * chosen region enum into a region system name and passes it, with the app ID, identity pool ID,
 * app version and device identifier, to AWSAnalyticsService.
 */
using UnityEngine;
using Amazon;

namespace Fentaza.Analytics
{
    public class AWSAnalytics : AnalyticsBase
    {
        public enum AWSRegions
        {
            USEast1,
            CACentral1,
            CNNorth1,
            USGovCloudWest1,
            SAEast1,
            APSoutheast1,
            APSouth1,
            APNortheast2,
            APSoutheast2,
            EUCentral1,
            EUWest2,
            EUWest1,
            USWest2,
            USWest1,
            USEast2,
            APNortheast1,
        }
        public AWSRegions awsRegion;
        public string appId;
        public string identityPoolID;

        /// <summary>
        /// Indexed by the enum's integer value, so both lists must keep the same order and length:
        /// APSouth1 is 6 and maps to ap-south-1.
        /// </summary>
        string[] _awsRegionsString = { "us-east-1", "ca-central-1", "cn-north-1", "us-gov-cloud-west-1", "sa-east-1", "ap-southeast-1", "ap-south-1", "ap-northeast-2", "ap-southeast-2", "eu-central-1", "eu-west-2", "eu-west-1", "us-west-2", "us-west-1", "us-east-2", "ap-northeast-1" };

        public override void Init()
        {
            _analyticsService = new AWSAnalyticsService(appId, identityPoolID, Application.version, RegionEndpoint.GetBySystemName(_awsRegionsString[(int)awsRegion]), SystemInfo.deviceUniqueIdentifier);
            IsInitialized = true;
        }
    }
}
