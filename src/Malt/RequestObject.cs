using System.Collections;
using System.Reflection;

namespace Malt {
	/// <summary>
	/// A request's parameters are its public fields by name. Null fields are left out, and a field
	/// holding another request sends that request's parameters.
	/// </summary>
	public class RequestObject : IParameterMapper {

		public Hashtable parameters {
			get {
				Hashtable result = new Hashtable();
				foreach ( FieldInfo member in GetType().GetFields( BindingFlags.Public | BindingFlags.Instance ) ) {
					object value = member.GetValue( this );
					if ( value is RequestObject ) { value = ((RequestObject) value).parameters; }
					if ( value != null ) { result[ member.Name ] = value; }
				}
				return result;
			}
		}

		object IParameterMapper.parameters {
			get { return parameters; }
		}
	}
}
