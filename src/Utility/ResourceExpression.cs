/*
 * Wraps a lambda that rates how well an asset, or its manufacturer information, matches, together
 * with the asset descriptor type it applies to.
 */
using System;
using System.Linq.Expressions;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    public class ResourceExpression
    {
        public ResourceExpression(string expression, Type assetDescriptorType)
        {
            AssetDescriptorType = assetDescriptorType;
            Expression = null;
        }

        internal ResourceExpression(LambdaExpression expression, Type assetDescriptorType)
        {
            AssetDescriptorType = assetDescriptorType;
            Expression = expression;
        }

        public LambdaExpression Expression { get; private set; }
        
        public Type AssetDescriptorType { get; private set; }
        
        /// <summary>
        /// Compiles the lambda on every call and invokes it late-bound with the asset. The lambda
        /// must take one argument of a compatible type and return a CompatabilityMatch, or the
        /// invoke or the cast throws.
        /// </summary>
        public CompatabilityMatch Evaluate(AssetDescriptor uutAsset)
        {
            return (CompatabilityMatch)Expression.Compile().DynamicInvoke(uutAsset);
        }

        public CompatabilityMatch Evaluate(ManufacturerInformation uut)
        {
            return (CompatabilityMatch)Expression.Compile().DynamicInvoke(uut);  
        }
        
        public string[] GetSupportedModel()
        {
            return new string[0]; // Not supported
        }

        public CompatibleEquipments GetCompatibleEquipments()
        {
            return null; // Not supported
        }
    }
}
