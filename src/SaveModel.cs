/*
 * Saves game state as binary files. StageController's JSON string is wrapped in another JSON
 * dictionary, masterSaveString, inside a SaveFile; the BinaryFormatter stores only saveCount and
 * that master string, and the deserializing constructor unpacks the stage string again. On Awake,
 * SaveModel picks the slot with the highest saveCount out of SAVE_FILE_COUNT slots, or creates a
 * new SaveFile if none is found. Each save increments the count and writes to slot count %
 * SAVE_FILE_COUNT, so the slots rotate. Reading goes through SaveFileBinder, which accepts no type
 * other than SaveFile.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;

[Serializable()]
public class SaveFile : ISerializable
{
	/// <summary>
	/// Picks the newest slot at load; a new file starts at 0, so its first save writes count 1.
	/// </summary>
	public int saveCount;
	

	public string masterSaveString = string.Empty;
	public string stageControllerSaveString = null;
	
	public SaveFile()
	{
		
		
	}
	
	/* Constructor that fires during Deserialization. */
	public SaveFile(SerializationInfo info, StreamingContext context)
	{
		// Reset the property value using the GetValue method.
		saveCount = info.GetInt32("saveCount");
		masterSaveString = info.GetString("masterSaveString");
		
		Dictionary<string, System.Object> dict = MiniJSON2.Json.Deserialize(this.masterSaveString) as Dictionary<string, System.Object>;
		
		// When the key is absent, the stage string keeps its default of null.
		if(dict.ContainsKey("stageControllerSaveString")){
			this.stageControllerSaveString 	= GHTool.GetStringFromDict("stageControllerSaveString", dict);
		}
	
	}
	
	/* Implement this method to serialize data. The method is called 
	 * on serialization. */
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("saveCount", saveCount);
		info.AddValue("masterSaveString", masterSaveString);
		
	}
	

	
	public void Save(){
		/*Create our own Dict to be serialized to string*/
		Dictionary<string, System.Object> dict 	= new Dictionary<string, System.Object>();
		dict["stageControllerSaveString"]		= this.stageControllerSaveString;
		this.masterSaveString 			= MiniJSON2.Json.Serialize(dict);
		
		saveCount++;
		// With SAVE_FILE_COUNT 1, every save goes to slot 0; with 3, counts 1, 2, 3, 4 would go to
		// slots 1, 2, 0, 1.
		SaveModel.WriteSaveFile(SaveModel.GetSaveFileName(saveCount % SaveModel.SAVE_FILE_COUNT), this, typeof(SaveFile));
		
	}
}

/* Only lets the save file type through when reading a save file. */
public class SaveFileBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		// Only the type's full name is compared; the assembly name is ignored. Any other type
		// throws, and ReadSaveFile catches and logs that, returning null.
		if(typeName == typeof(SaveFile).FullName){
			return typeof(SaveFile);
		}
		throw new SerializationException("Unexpected type in save file: " + typeName);
	}
}

public class SaveModel : MonoBehaviour {
	
	public static SaveModel instance;
	public const int SAVE_FILE_COUNT = 1; //no more than 8
	SaveFile currentSaveFile = null;
	
	void Awake(){
		instance = this;
		GetLatestSaveFile();
	}
	
	public void SaveToSaveFile(bool forced = false){
		// Relies on currentSaveFile being non-null, which Awake ensures through GetLatestSaveFile.
		currentSaveFile.stageControllerSaveString = StageController.instance.GetJSONString();
		currentSaveFile.Save();
	}
	
	public static string GetSaveFileName(int iIndex){
		return "KITTY_FLAME_SAVE_" + iIndex + ".adat";
	}
	
	public SaveFile GetLatestSaveFile(){
		
		if(currentSaveFile == null){
			int iSaveCount =0;
			int iFileIndex = 0;
			for(int i=0; i<SAVE_FILE_COUNT; i++){
				SaveFile saveFile = ReadSaveFile(GetSaveFileName(i), typeof(SaveFile)) as SaveFile;
				// Since iSaveCount starts at 0, a file with count 0 is never chosen, and on a tie
				// the lower slot index wins.
				if(saveFile != null && saveFile.saveCount > iSaveCount){
					iFileIndex = i;
					iSaveCount = saveFile.saveCount;
					
					currentSaveFile = saveFile;
					
				}
			}
			if(currentSaveFile != null){
				print("Loading save file:" + GetSaveFileName(iFileIndex) + ", save count:" + currentSaveFile.saveCount);
			}
		
		}
		
		//no valid save file created yet..
		if(currentSaveFile == null){
			// A new game also turns music on through SoundController.
			Debug.Log("No Save File Found, Creating new save file as new game");
			SoundController.instance.EnableMusic();
			currentSaveFile = new SaveFile();
		}
		
		
		return currentSaveFile;
	}
	
	
	
	
		
    public static string GetDocumentPath()
    {
        String PathGame = string.Empty;
        
		if(Application.platform == RuntimePlatform.Android){
	       String strDocumentPath = Application.persistentDataPath;
	
	        // remove the tail .apk
	        PathGame = strDocumentPath.Replace(".apk", "/Documents/");
	
	        PathGame = PathGame + "/";
			
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){

			// Drops the trailing "/Data" (five characters), then the last path segment (the app
			// bundle), and uses the sibling Documents folder.
			PathGame = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
			// Search backwards for the first "/" and take the substring, then use the Documents directory.
			PathGame = PathGame.Substring(0, PathGame.LastIndexOf('/')) + "/Documents/";
		}else{
			// In the editor and on other platforms the path is empty, so file names resolve
			// against the working directory.
			if(Application.isEditor){
				PathGame = string.Empty;
			}
		}

        return PathGame;
    }
	
	public static void WriteSaveFile(string filename, System.Object obj, System.Type iFileType){
	
		
		string fullpath = GetDocumentPath()+ filename;
		// FileMode.Create replaces any existing file in that slot before serializing.
		FileStream file = new FileStream(fullpath, FileMode.Create); // FileMode.Create
		
		//serialize game save to binary file.
        BinaryFormatter bf = new BinaryFormatter();
		
        try 
        {
			bf.Serialize(file, obj);
        }
        catch (SerializationException e) 
        {
			// Only SerializationException is caught here; other exceptions propagate once finally
			// has closed the file.
			Debug.LogError("GH: Failed to serialize. Reason: " + e.Message);
        }
		finally 
        {
			file.Close();
        }
		
		
	}
	
	
	public static System.Object ReadSaveFile(string filename, System.Type iFileType){
		string fullpath = GetDocumentPath()+ filename;
		
		if(System.IO.File.Exists(fullpath)){
					
			Stream openfile = File.Open(fullpath, FileMode.Open, FileAccess.Read);
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SaveFileBinder();
			
			System.Object obj = null;
			try {
				// Any exception is caught and logged and null is returned, so an unreadable slot
				// is skipped the same way as a missing one.
				obj = bf.Deserialize(openfile);
			} catch (Exception e) {
				Debug.LogError("GH:Failed to deserialize. Reason: " + e.Message);
			}
			finally {
				openfile.Close();
			}
						
			
			return obj;
			
		}else{
			return null;
		}
		
		
	}
	
}
