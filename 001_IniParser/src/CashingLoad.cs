/*
 * Loads atlas prefabs from local asset bundle files, instantiates them, and keeps each loaded
 * bundle in a dictionary keyed by name. LoadAtlas does nothing new if a scene object with that
 * name already exists. Otherwise it reuses a cached bundle, or checks the platform-specific file
 * and starts the AtlasLoadFile coroutine, which reads the bundle, caches it and instantiates the
 * prefab. On success the caller is notified by SendMessage on the given target with the given
 * method name. ResetUnload unloads and drops a cached bundle, so the next LoadAtlas reads the file
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class CashingLoad : MonoBehaviour
{
	// 다운로드 후 캐쉬된 에셋번들
	AssetBundle assetBundle;
	// 다운로드 파일경로
	string m_strFilepath;
	
	public string m_sAppVersion = string.Empty;
	public string m_sPatchVersion = string.Empty;
	
	
	/// <summary>
	/// Keyed by bundle name without extension; the prefab inside each bundle must have that same
	/// name, because loads use the key as the asset name.
	/// </summary>
	private Dictionary<string, AssetBundle> AtlasAssetBundle = new Dictionary<string, AssetBundle>() ;
	
	public AssetBundle GetAtlasData(){
		// Returns the field set by LoadFile, not an entry of the atlas dictionary.
		return assetBundle ;
	}
	#region CatchingASSetBundle

	IEnumerator LoadFile(string filepath)
	{
		// 값 초기화
		assetBundle = null;
	
		WWW download = new WWW("file://" + m_strFilepath);
		
		yield return download;

		assetBundle = download.assetBundle;
		
		if(assetBundle != null)
		{

		}
	}

	public void LoadCache(string assetName, System.Action<string, float> onLoadProgress, System.Action<AssetBundle> onLoadbundle)
	{
	}
	
	
	public void LoadAtlas(string name ,  GameObject ftarget , string fname) {
		
		GameObject aa = null ;
		// An existing scene object with this name counts as already loaded, so the prefab is not
		// instantiated a second time.
		aa = GameObject.Find(name) as GameObject ;
		
		if( aa != null ){
			if( ftarget!=null ){
				ftarget.SendMessage( fname ) ;
			}
			return ;
		}
				
		
		if( AtlasAssetBundle.ContainsKey(name) ){
			GameObject oData = AtlasAssetBundle[name].Load( name , typeof( GameObject ) ) as GameObject;
			GameObject mObject = Instantiate( oData, Vector3.zero, new Quaternion( 0, 0, 0, 0 ) ) as GameObject;
				
				mObject.name = name ;
				if( ftarget!=null ){
				ftarget.SendMessage( fname ) ;
			}
			return ;
		}
		
		
		// For example, name "main" gives "main.unity3d", and AtlasLoadFile splits it back to
		// "main" at the first dot.
		string str = name+".unity3d" ;

		string FilePath = string.Empty ;

   		switch (Application.platform)
    	{
			case RuntimePlatform.IPhonePlayer:
		    case RuntimePlatform.Android:
				FilePath = Application.persistentDataPath + "/"+str ;
		    	break;
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
				FilePath = Application.dataPath +"/assetbundle/" +str ;
			    break;
			case RuntimePlatform.OSXEditor:
				FilePath = Application.dataPath +"/assetbundle_iphone/" +str ;
				break;
       		default:
				Debug.LogError("Out of Range..." ) ;
		        break;
    	}
		
		// A missing file only logs an error, and the target is not notified.
		if(!File.Exists(FilePath))
		{
			Debug.LogError("File.Exists... " + FilePath);
			return;
		}
		
		StartCoroutine(AtlasLoadFile( str , ftarget , fname ) ) ;
	}
	
	
	
	
	IEnumerator AtlasLoadFile(string filename , GameObject ftarget , string fname )
	{	
		string filepath = string.Empty ;
   		switch (Application.platform)
    	{
			case RuntimePlatform.IPhonePlayer:
		    case RuntimePlatform.Android:
				filepath = "file://"+Application.persistentDataPath + "/"+filename ;
		    	break;
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
				filepath = "file://"+Application.dataPath +"/assetbundle/" +filename ;
			    break;
			case RuntimePlatform.OSXEditor:
				filepath = "file://"+Application.dataPath +"/assetbundle_iphone/" +filename ;
				break;
       		default:
				Debug.LogError("Out of Range... DownLoadAssetBundle.AtalsLoadFile() filename:"+filename ) ;
		        break;
    	}
		WWW download = new WWW(filepath);
		
		yield return download;
		
		if(download.isDone && string.IsNullOrEmpty(download.error) && download.assetBundle != null ){
			string[] tmp = filename.Split('.') ;
			// The key is the text before the first dot, so a name containing a dot is stored and
			// loaded under its first segment only.
			AtlasAssetBundle.Add( tmp[0] as string , download.assetBundle );
			GameObject oData = download.assetBundle.Load( tmp[0] , typeof( GameObject ) ) as GameObject;
			GameObject mObject = Instantiate( oData, Vector3.zero, new Quaternion( 0, 0, 0, 0 ) ) as GameObject;
			
			mObject.name = tmp[0] ;
			
			// The request is disposed only after the bundle is cached and the prefab instantiated;
			// the bundle itself stays in the dictionary.
			download.Dispose() ;
			
			download = null ;
			
			if( ftarget!=null ){
				ftarget.SendMessage( fname ) ;
				Debug.Log("LoadAtlas Return function name : " +fname) ;
				
			}
		}else{
			Debug.Log("LoadAtlas download.error : " +download.error) ;
			
		}
	}
	
	

	public void ResetUnload(string name){
		
			
			System.GC.Collect() ;
			
			if( AtlasAssetBundle.ContainsKey(name) ){
				// Unload(false) frees the bundle's data but leaves objects already instantiated
				// from it in the scene.
				AtlasAssetBundle[name].Unload(false) ;
				AtlasAssetBundle.Remove(name);
			}
			
			
	}
	
	#endregion
}
