// Stand-in for Prism 4's MEF service-locator adapter (Prism 4 is not served).
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.MefExtensions
{
    /// <summary>
    /// ServiceLocator over a MEF container: GetAllInstances gives an empty list for an absent export.
    /// </summary>
    public class MefServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly CompositionContainer container;

        public MefServiceLocatorAdapter(CompositionContainer container)
        {
            this.container = container;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return container.GetExports(serviceType, null, null).Select(e => e.Value).ToList();
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            var exports = container.GetExports(serviceType, null, key ?? AttributedModelServices.GetContractName(serviceType)).ToList();
            if (exports.Count == 0)
                throw new ActivationException(string.Format("No export for {0}", serviceType));
            return exports[0].Value;
        }
    }
}
