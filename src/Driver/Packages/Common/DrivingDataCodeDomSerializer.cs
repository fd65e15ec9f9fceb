/*
 * Emits DrivingData's five standard row fields so each generated AddRow call carries them ahead of
 * the parametric data. The XML serializer reuses the base unchanged.
 */
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using Agilent.TMDeveloper.ComponentModel.Data;

namespace Agilent.TMDeveloper.ComponentModel.Serialization
{
	public class DrivingDataCodeDomSerializer : TmDataComponentCodeDomSerializer 
	{
		protected override CodeExpression[] SerializeStandardRowFields(IDesignerSerializationManager manager, TmDataComponent.Row row)
		{
			DrivingData.Row dr =  row as DrivingData.Row;
			if (dr == null)
			{
				return null;
			}
			// The order must match the indices that DrivingData.AddRow(object[], object[]) reads.
			// Name is read through its getter, so an unnamed row is written with its DefaultName.
			return new CodeExpression[] 
			{
				new CodePrimitiveExpression(dr.Breakpoint),
				new CodePrimitiveExpression(dr.Name),
                SerializeTags(dr.Tags),
                new CodePrimitiveExpression(dr.Selected),
                new CodePrimitiveExpression(dr.Locked),
			};
		}
        /// <summary>
        /// Builds a new string[] literal so that the (string[]) cast in AddRow succeeds.
        /// </summary>
        private CodeExpression SerializeTags(string[] tags)
        {
            if (tags == null)
            {
                return new CodePrimitiveExpression(null);
            }
            else
            {
                CodeExpression[] codeTags = new CodeExpression[tags.Length];
                for (int i = 0; i < tags.Length; i++)
                {
                    codeTags[i] = new CodePrimitiveExpression(tags[i]);
                }
                return new CodeArrayCreateExpression(typeof(string), codeTags);
            }
        }
	}
	public class DrivingDataXmlDomSerializer : TmDataComponentXmlDomSerializer 
	{
	}
}
