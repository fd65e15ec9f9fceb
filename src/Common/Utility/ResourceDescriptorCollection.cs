/*
 * Keeps a list of resource descriptors in which each acquisition name and kind pair appears once,
 * folding a new descriptor into an existing match instead of adding a duplicate. It also lets
 * callers select descriptors by their additional attributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    public class ResourceDescriptorCollection : System.Collections.Generic.List<ResourceDescriptor>
    {
        public ResourceDescriptorCollection() { }

        public ResourceDescriptorCollection(IEnumerable<ResourceDescriptor> value) : base(value) { }

        /// <summary>
        /// Finds the first descriptor with the same acquisition name and kind and replaces it in
        /// place with a merge, returning its index. The incoming value is passed as the first
        /// descriptor, so its description and local name come first. Without a match the value is
        /// appended and its new index returned.
        /// </summary>
        public int Merge(string ownerName, ResourceDescriptor value)
        {
            for (int t = 0; t < this.Count; t++)
            {
                ResourceDescriptor localDescriptor = this[t];
                if( (localDescriptor.AcquisitionName == value.AcquisitionName) &&
                    (localDescriptor.ResourceKind == value.ResourceKind))
                {
                    this[t] = new ResourceDescriptor(ownerName, value, localDescriptor);
                    return t;
                }
            }
            Insert(this.Count, value);
            return Count - 1;
        }

        public int Merge(string redirectedName, string ownerName, System.Type redirectedType, CompatibleEquipments redirectedEquipments, ResourceDescriptor value)
        {
            // Builds the redirected descriptor first, so its history records value, then merges it
            // like any other.
            return Merge(ownerName, new ResourceDescriptor(redirectedName, ownerName, redirectedType, redirectedEquipments, value));
        }

        public ResourceDescriptor[] Find(Attribute[] additionalAttributes)
        {
            ArrayList l = new ArrayList();
            foreach (ResourceDescriptor descriptor in this)
            {
                // AttributeCollection.Matches requires each attribute in the array to match one in
                // the descriptor's collection.
                if (descriptor.AdditionalAttributes.Matches(additionalAttributes))
                {
                    l.Add(descriptor);
                }
            }
            return (ResourceDescriptor[])l.ToArray(typeof(ResourceDescriptor));
        }
    }
}
