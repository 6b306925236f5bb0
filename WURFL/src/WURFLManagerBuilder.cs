using WURFL.Config;
using WURFL.Devices;
using WURFL.Matchers.Browsers;
using WURFL.Matchers.Chains;
using WURFL.Matchers.SmartTv;
using WURFL.Request;
using WURFL.Request.Normalizers.Specific;
using WURFL.Resource;
using WURFL.Resource.WURFLResources;
using Wurfl.Matchers.Browsers;
using Wurfl.Request.Normalizers.Specific;

namespace WURFL
{
    public static class WURFLManagerBuilder
    {
        /// <summary>
        /// Loads the configured device data and puts every device's user agent in the buckets of
        /// the matchers that accept it.
        /// </summary>
        public static IWURFLManager Build(IWURFLConfigurer configurer)
        {
            var configuration = configurer.Build();
            var repository = new DeviceRepositoryBuilder(new WurflResourceFactory(), new XmlWurflParser()).Build(configuration);
            var chain = CreateMatcherChain();
            var requestFactory = new WURFLRequestFactory(configuration.UserAgentPriority);

            foreach (var device in repository.GetDevices())
            {
                // An empty agent is skipped, so it reaches no matcher's bucket.
                if (string.IsNullOrEmpty(device.UserAgent))
                {
                    continue;
                }
                // Gets the same generic normalization as live requests in WURFLManager, so bucket
                // entries and request agents are compared alike.
                var request = requestFactory.CreateRequest(device.UserAgent, configuration.MatchMode);
                request.PerformGenericNormalization();
                chain.AddToBucket(request, device.Id);
            }

            return new WURFLManager(configuration, repository, chain);
        }

        /// <summary>
        /// Most specific first: the first matcher that accepts a request answers it, and the two
        /// catch-all matchers close the chain.
        /// </summary>
        private static MatcherChain CreateMatcherChain()
        {
            // The smart-TV matchers form a sub-chain tried as a single link, second after bots.
            // GenericSmartTvMatcher goes last inside it.
            var smartTv = new SmartTvMatcherChain();
            smartTv.Add(new AppleTvMatcher());
            smartTv.Add(new BoxeeTvMatcher());
            smartTv.Add(new ChromeCastTvMatcher());
            smartTv.Add(new GoogleTvMatcher());
            smartTv.Add(new GenericSmartTvMatcher());

            var chain = new MatcherChain();
            // Placed first, so an agent BotMatcher accepts never reaches a device matcher.
            chain.Add(new BotMatcher());
            chain.Add(smartTv);
            chain.Add(new NintendoMatcher());
            chain.Add(new DesktopApplicationMatcher(null));
            // Placed ahead of the Apple and Android matchers, so a UC Browser agent it accepts is
            // answered here first.
            chain.Add(new UcwebU2Matcher(new UcwebU2Normalizer()));
            chain.Add(new UbuntuTouchOSMatcher());
            chain.Add(new TizenMatcher());
            chain.Add(new BenqMatcher());
            chain.Add(new GrundigMatcher());
            chain.Add(new SpvMatcher());
            chain.Add(new AppleMatcher(new AppleNormalizer()));
            chain.Add(new AndroidMatcher(null));
            chain.Add(new FirefoxOsMatcher());
            chain.Add(new ChromeMatcher(null));
            chain.Add(new FirefoxMatcher(null));
            // The catch-all matchers must stay last; a matcher added after them would only see
            // requests they refuse.
            chain.Add(new CatchAllMozillaMatcher());
            chain.Add(new CatchAllRISMatcher());
            return chain;
        }
    }
}
