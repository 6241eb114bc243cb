/*
 * Serializes object graphs into a RemObjects Binary stream with BinaryFormatter and reads them
 * back into typed or untyped objects.
 */
using System.Runtime.Serialization.Formatters.Binary;
using RemObjects.SDK.Types;

namespace EvnoLia.PelvaLio.Util
{
    public static class BinaryUtil
	{
		public static Binary SerializaObjeto(object objeto)
		{
            BinaryFormatter formatador = new BinaryFormatter();
            Binary retorno = new Binary();

			formatador.Serialize(retorno, objeto);
			
			return retorno;
		}
		
		public static object DeserializaObjeto(Binary bin)
		{
			return DeserializaObjeto<object>(bin);
		}
		
		public static T DeserializaObjeto<T>(Binary bin)
		{
			BinaryFormatter formatador = new BinaryFormatter();
			
			// A null stream yields default(T): null for reference types, 0 for numbers.
			if(bin == null)
			{
				return default(T);
			}
			
			// Rewind first, since Serialize leaves the position at the stream's end.
			bin.Position = 0;
			return (T)formatador.Deserialize(bin);
		}
	}
}
