/*
 * Switches a fish's body and fin renderers among unlit, lit and ghost material sets. SetReady
 * stores the fish ID and loads the unlit texture, so it must run before SetUnLitMaterial.
 * SetGhostMaterial replaces litBodyMat and litFinMat with ghost copies, and SetLitMaterial with
 * instantiate true replaces them with copies of their current contents, so later calls work on
 * whatever those arrays last held.
 */
using UnityEngine;

public class FishMaterialInfo : MonoBehaviour
{
	public Material[] unlitBodyMat;
	public Material[] unlitFinMat;

	public Material[] litBodyMat;
	public Material[] litFinMat;

	public SkinnedMeshRenderer bodyRenderer;
	public SkinnedMeshRenderer finRenderer;

	public Transform endMouth;

	public uint fishID { get; private set;}

	void OnDestroy()
	{
		// Each renderer gets a one-slot array holding null, so it stops referencing the materials
		// this component assigned.
		if(bodyRenderer != null) bodyRenderer.materials = new Material[1];
		if(finRenderer != null) finRenderer.materials = new Material[1];
		
		unlitTexture = null;
	}

	Texture unlitTexture;
	public void SetReady(uint fid, uint areanum=1)
	{
		fishID = fid;

		string assetpath = "fishtexture_a" + areanum;
		string resname = fid.ToString();

		// Bundle and resource names come from the area and ID, e.g. fid 12 in area 2 loads
		// resource "12" from bundle "fishtexture_a2".
		unlitTexture = AssetManager.LoadBundle<Texture>(assetpath, resname, "Assets/Contents/Texture/Fish/Area" + areanum + "/Unlit/ETC2/" + resname + ".png");
	}

	public void SetGhostMaterial(uint areanum=1, bool rare=false)
	{
		// When no ID has been set, 60 is used so a texture name can still be formed;
		// SetLitMaterial does the same.
		fishID = (fishID == 0) ? 60 : fishID;

		string assetpath = "fishtexture_a" + areanum;
		string resname = "lit" + fishID;
		if(rare) resname = "r" + fishID;
		
		Texture tex = AssetManager.LoadBundle<Texture>(assetpath, resname, "Assets/Contents/Texture/Fish/Area" + areanum + "/lit/ETC2/" + resname + ".png");

		Material[] mats = new Material[litBodyMat.Length];
		for(int i = 0; i < litBodyMat.Length; ++i)
		{
			// Each slot is chosen by the first letter of the current material's name: "B" gets a
			// copy of GameManager's ghost body material, "F" a copy of its ghost fin material with
			// the loaded texture.
			if(litBodyMat[i].name.StartsWith("B"))
			{
				mats[i] = new Material(SingletonMonoBehaviour<GameManager>.Instance.ghostBody);
			}
			else if(litBodyMat[i].name.StartsWith("F"))
			{
				mats[i] = new Material(SingletonMonoBehaviour<GameManager>.Instance.ghostFin);
				mats[i].SetTexture("_MainTex", tex);
			}

		}

		litBodyMat = mats;
		if(litFinMat != null)
		{
			mats = new Material[litFinMat.Length];
			for(int i = 0; i < litFinMat.Length; ++i)
			{
				mats[i] = new Material(SingletonMonoBehaviour<GameManager>.Instance.ghostFin);
			}
			
			litFinMat = mats;
		}

		
		bodyRenderer.materials = litBodyMat;
		
		if(finRenderer != null)
		{
			for(int i = 0; i < litFinMat.Length; ++i)
				litFinMat[i].SetTexture("_MainTex", tex);
			
			finRenderer.materials = litFinMat;
		}
	}

	public void SetUnLitMaterial()
	{
		// These materials are modified directly rather than copied, so anything else using the
		// same Material objects also shows unlitTexture.
		for(int i = 0; i < unlitBodyMat.Length; ++i)
			unlitBodyMat[i].SetTexture("_MainTex", unlitTexture);

		bodyRenderer.materials = unlitBodyMat;

		if(finRenderer != null)
		{
			for(int i = 0; i < unlitFinMat.Length; ++i)
				unlitFinMat[i].SetTexture("_MainTex", unlitTexture);

			finRenderer.materials = unlitFinMat;
		}
	}

	// for create, rotation event
	public void SetLitMaterial(bool instantiate, uint areanum=1, bool rare=false)
	{
		// Copying first lets the texture assignments below change only this fish's materials
		// instead of ones shared with other instances.
		if(instantiate)
		{
			Material[] mats = new Material[litBodyMat.Length];
			for(int i = 0; i < litBodyMat.Length; ++i)
			{
				mats[i] = new Material(litBodyMat[i]);
			}
			
			litBodyMat = mats;

			if(litFinMat != null)
			{
				mats = new Material[litFinMat.Length];
				for(int i = 0; i < litFinMat.Length; ++i)
				{
					mats[i] = new Material(litFinMat[i]);
				}
				
				litFinMat = mats;
			}
		}

		fishID = (fishID == 0) ? 60 : fishID;

		string assetpath = "fishtexture_a" + areanum;
		string resname = "lit" + fishID;
		string normalname = "n" + fishID;
		// Rare only swaps the main texture to "r" plus the ID; the normal map stays "n" plus the
		// ID, e.g. rare fish 15 uses "r15" and "n15".
		if(rare) resname = "r" + fishID;

		Texture tex = AssetManager.LoadBundle<Texture>(assetpath, resname, "Assets/Contents/Texture/Fish/Area" + areanum + "/lit/ETC2/" + resname + ".png");
		Texture normal = AssetManager.LoadBundle<Texture>(assetpath, normalname, "Assets/Contents/Texture/Fish/Area" + areanum + "/lit/ETC2/" + normalname + ".png");

		for(int i = 0; i < litBodyMat.Length; ++i)
		{
			litBodyMat[i].SetTexture("_MainTex", tex);
			litBodyMat[i].SetTexture("_BumpMap", normal);
			
		}
		
		bodyRenderer.materials = litBodyMat;
		
		if(finRenderer != null)
		{
			for(int i = 0; i < litFinMat.Length; ++i)
			{
				litFinMat[i].SetTexture("_MainTex", tex);
				litFinMat[i].SetTexture("_BumpMap", normal);
			}
			
			finRenderer.materials = litFinMat;
		}
	}

    void OnClick()
    {
        if (SingletonMonoBehaviour<UIManager>.Instance.onBattle)
        {
            RotateAround.Instance.OnTouch();
        }
        else
        {
            //보여주기용 Aquarium
            if(Aquarium.Instance != null )
            {
            }

        }
    }
}
