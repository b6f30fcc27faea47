/*
 * Adapts the Composition to the CommonServiceLocator IServiceLocator interface. Each
 * single-instance lookup is forwarded to Composition.Resolve, and string keys are passed on as
 * tags.
 */
using System;
using System.Collections.Generic;
using CommonServiceLocator;

namespace QuareFen.AppCenter.DIConfig
{
    internal class PureDiServiceLocator : IServiceLocator
    {
        private readonly Composition composition;

        public PureDiServiceLocator(Composition composition)
        {
            this.composition = composition;
        }

        public IEnumerable<object> GetAllInstances(Type serviceType)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<TService> GetAllInstances<TService>()
        {
            throw new NotImplementedException();
        }

        public object GetInstance(Type serviceType)
        {
            return composition.Resolve(serviceType);
        }

        public object GetInstance(Type serviceType, string key)
        {
            // The string key is passed on as the tag. The Composition resolvers accept only a null
            // tag and throw InvalidOperationException for any other.
            return composition.Resolve(serviceType, key);
        }

        public TService GetInstance<TService>()
        {
            // The generic overloads cast the untyped result of Resolve back to TService.
            // GetService forwards exactly like GetInstance(Type).
            return (TService) composition.Resolve(typeof(TService));
        }

        public TService GetInstance<TService>(string key)
        {
            return (TService) composition.Resolve(typeof(TService), key);
        }

        public object GetService(Type serviceType)
        {
            return composition.Resolve(serviceType);
        }
    }
}
