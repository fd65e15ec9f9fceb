// Stand-in for the test executive's resource name service (not available here): it keeps the bindings of
// acquisition names to station resources (a binding on a component holds for the components under it) and
// the redirections that components add, and resolves a requested name through them, asking a component's
// CustomResourceRedirection where it has one.
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMDeveloper.Host
{
    public class ResourceNameService : IResourceNameService
    {
        private class Redirection
        {
            public object Owner, Requestor;
            public ResourceKind Kind;
            public string RequestName, RedirectedName;
            public ResourceCompatibleInfo CompatibleInfo;
        }

        private readonly Dictionary<KeyValuePair<object, string>, string> m_bindings = new Dictionary<KeyValuePair<object, string>, string>();
        private readonly List<Redirection> m_redirections = new List<Redirection>();
        private readonly List<CustomResourceRedirection> m_redirectors = new List<CustomResourceRedirection>();

        /// <summary>
        /// The station resource bound to an acquisition name of an owner or, where the owner has none, of the nearest
        /// component above it that has one; or null.
        /// </summary>
        public string GetBinding(object owner, string acquisitionId)
        {
            return m_bindings.Keys.Where(k => k.Value == acquisitionId).Select(k => FindBinding(k.Key, owner, acquisitionId, null)).FirstOrDefault(r => r != null);
        }

        /// <summary>Walks down from a component to the owner, each binding on the way replacing the one above it.</summary>
        private string FindBinding(object component, object owner, string acquisitionId, string binding)
        {
            string resourceId;
            binding = m_bindings.TryGetValue(new KeyValuePair<object, string>(component, acquisitionId), out resourceId) ? resourceId : binding;
            ITmRuntime runtime = component as ITmRuntime;
            return component == owner ? binding
                : runtime == null ? null : runtime.ChildComponents.Cast<object>().Select(c => FindBinding(c, owner, acquisitionId, binding)).FirstOrDefault(r => r != null);
        }

        public void Bind(object owner, string acquisitionId, string resourceId)
        {
            m_bindings[new KeyValuePair<object, string>(owner, acquisitionId)] = resourceId;
        }

        public bool IsBound(object owner, string acquisitionId)
        {
            return GetBinding(owner, acquisitionId) != null;
        }

        public void Add(object owner, ResourceKind kind, object requestor, string requestName, string redirectedName, RedirectionTarget target, ResourceCompatibleInfo compatibleInfo)
        {
            m_redirections.Add(new Redirection { Owner = owner, Kind = kind, Requestor = requestor, RequestName = requestName, RedirectedName = redirectedName, CompatibleInfo = compatibleInfo });
        }

        public void Add(object owner, ResourceKind kind, object requestor, string requestName, string redirectedName, RedirectionTarget target)
        {
            Add(owner, kind, requestor, requestName, redirectedName, target, null);
        }

        public void Add(ResourceKind kind, object requestor, string requestName, string redirectedName, RedirectionTarget target)
        {
            Add(null, kind, requestor, requestName, redirectedName, target, null);
        }

        public void Add(ResourceKind kind, object requestor, string requestName, string redirectedName, RedirectionTarget target, ResourceCompatibleInfo compatibleInfo)
        {
            Add(null, kind, requestor, requestName, redirectedName, target, compatibleInfo);
        }

        public void Add(object owner, object requestor, Type redirectionType, RedirectionTarget target)
        {
            CustomResourceRedirection redirector = (CustomResourceRedirection)Activator.CreateInstance(redirectionType);
            redirector.Initialize(owner, requestor, target);
            m_redirectors.Add(redirector);
        }

        public void Remove(object owner)
        {
            m_redirections.RemoveAll(r => r.Owner == owner);
            m_redirectors.RemoveAll(r => r.Owner == owner);
        }

        public void Remove(object owner, ResourceKind kind)
        {
            m_redirections.RemoveAll(r => r.Owner == owner && r.Kind == kind);
        }

        public void Remove(object owner, ResourceKind kind, object requestor)
        {
            m_redirections.RemoveAll(r => r.Owner == owner && r.Kind == kind && r.Requestor == requestor);
        }

        public void Remove(object owner, ResourceKind kind, object requestor, string requestName)
        {
            m_redirections.RemoveAll(r => r.Owner == owner && r.Kind == kind && r.Requestor == requestor && r.RequestName == requestName);
        }

        public string Resolve(object parent, ResourceKind kind, object requestor, string requestName, out ResourceCompatibleInfo compatibleInfo)
        {
            Redirection redirection = m_redirections.LastOrDefault(r => (parent == null || r.Owner == parent) && r.Kind == kind && r.Requestor == requestor && r.RequestName == requestName);
            compatibleInfo = redirection == null ? null : redirection.CompatibleInfo;
            if (redirection != null)
            {
                return redirection.RedirectedName;
            }
            string name = requestName;
            foreach (CustomResourceRedirection redirector in m_redirectors.Where(r => r.Requestor == requestor && (parent == null || r.Owner == parent)))
            {
                name = redirector.ResolveName(kind, name);
            }
            return name;
        }

        public string Resolve(object parent, ResourceKind kind, object requestor, string requestName)
        {
            ResourceCompatibleInfo compatibleInfo;
            return Resolve(parent, kind, requestor, requestName, out compatibleInfo);
        }

        public string Resolve(ResourceKind kind, object requestor, string requestName, out ResourceCompatibleInfo compatibleInfo)
        {
            return Resolve(null, kind, requestor, requestName, out compatibleInfo);
        }

        public string Resolve(ResourceKind kind, object requestor, string requestName)
        {
            ResourceCompatibleInfo compatibleInfo;
            return Resolve(null, kind, requestor, requestName, out compatibleInfo);
        }
    }
}
