/*
 * Round-trips objects through XML strings; a null or empty string reads back as the type's
 * default, which is null for classes.
 */
using System.IO;
using System.Xml.Serialization;

public static class SaveUtils {
	public static string ObjectToStr(object data){
		StringWriter writer = new StringWriter();
		new XmlSerializer(data.GetType()).Serialize(writer, data);
		return writer.ToString();
	}

	public static T StrToObject<T>(string dataStr){
		if(string.IsNullOrEmpty(dataStr)){
			return default(T);
		}
		return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(dataStr));
	}
}
