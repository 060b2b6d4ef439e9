using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Telletia/Animation/ObjectFade")]
public class ObjectFade : MonoBehaviour 
{
	public enum ObjectFadeState
	{
		Show,
		Hide,
		FadeIn,
		FadeOut,
	}
	
	public float fadeInTime = 1.0f;
	public float fadeOutTime = 1.0f;
    public float waitFadeInDelay = 0.0f;
	public float waitFadeOutDelay = 0.0f;
	
	public ObjectFadeState startState = ObjectFadeState.Hide;
	
	private bool isFadingIn = false;
	private bool isFadingOut = false;
	
	private float currentTime = 0f;
	
	// contains all renderers of the component group
	private Renderer[] rendererComponents = null;

	// this contains the orignal materials
	private Dictionary<Renderer,Material[]> originalMaterialDictionary = null;
	
	// this contains transparent fading material
	private Dictionary<Renderer,Material[]> customMaterialDictionary = null;
		
	void Awake()
	{
		// make materials transparent
		rendererComponents = GetComponentsInChildren<Renderer>();

		originalMaterialDictionary = new Dictionary<Renderer, Material[]>();
		customMaterialDictionary = new Dictionary<Renderer, Material[]>();

		// Save a reference to the original materials and store it
		foreach( Renderer rendererComponent in rendererComponents )
		{
			Material[] originalMaterials = rendererComponent.materials;
			Material[] modifiedMaterials = new Material[originalMaterials.Length];

			for( int i = 0; i < originalMaterials.Length; ++i )
			{
				modifiedMaterials[i] = new Material( originalMaterials[i] );
			}
			
			originalMaterialDictionary.Add( rendererComponent, modifiedMaterials );
			customMaterialDictionary.Add( rendererComponent, originalMaterials );
		}
		
		restoreCustomMaterials();
		
		// make it transparent to modify the alpha channel
		changeMaterialShaderTo( "Transparent/Diffuse" );
	}
	
	// Use this for initialization
	void Start() 
	{
		switch( startState )
		{
			case ObjectFadeState.Hide:
				Hide();
				break;
			case ObjectFadeState.Show:
				Show();
				break;
			case ObjectFadeState.FadeIn:
				FadeIn();
				break;
			case ObjectFadeState.FadeOut:
				FadeOut();
				break;
		}
	}
	
	// Update is called once per frame
	public void Update () 
	{
		if( isFadingIn )
		{
			currentTime += Time.deltaTime;
			
			if( currentTime >= ( fadeInTime + waitFadeInDelay ) )
			{
				// clamp to 1.0
				setMaterialAlpha( 1.0f );
			
				// stop fading
				isFadingIn = false;
				
				restoreOriginalMaterials();
			}
			else if( currentTime >= waitFadeInDelay )
			{
				// map to 0..1 for the alpha
				float alpha = ( currentTime - waitFadeInDelay ) / fadeInTime;
				
				setMaterialAlpha( alpha );
			}
		}
		else if( isFadingOut )
		{
			currentTime += Time.deltaTime;
			
			if( currentTime >= ( fadeOutTime + waitFadeOutDelay ) )
			{
				foreach( Renderer rendererComponent in rendererComponents )
				{
					rendererComponent.enabled = false;
				}
				
				isFadingOut = false;

				restoreOriginalMaterials();
			}
			else if( currentTime >= waitFadeOutDelay )
			{
				// map to 0..1 for the alpha
				float alpha = ( currentTime - waitFadeOutDelay ) / fadeOutTime;
				
				// alpha have to be inverted for the fadeOut
				setMaterialAlpha( 1.0f - alpha );
			}
		}
	}
	
	public void Show()
	{
		isFadingIn = false;
		isFadingOut = false;
		
		restoreOriginalMaterials();
		
		foreach( Renderer rendererComponent in rendererComponents )
		{
			rendererComponent.enabled = true;
		}
	}
	
	public void Hide()
	{
		isFadingIn = false;
		isFadingOut = false;
		
		restoreOriginalMaterials();
		
		foreach( Renderer rendererComponent in rendererComponents )
		{
			rendererComponent.enabled = false;
		}
	}
	
	public void FadeIn()
	{
		restoreCustomMaterials();
		
		setMaterialAlpha( 0.0f );
		
		currentTime = 0.0f;
		
		isFadingIn = true;
		isFadingOut = false;
		
		// revert visibility
		foreach( Renderer rendererComponent in rendererComponents )
		{
			rendererComponent.enabled = true;		
		}
    }

    public void FadeOut()
	{	
		restoreCustomMaterials();
		
		setMaterialAlpha( 1.0f );
		
		currentTime = 0.0f;
		
		isFadingIn = false;
		isFadingOut = true;
	}
	
	
	private void changeMaterialShaderTo( string shaderName )
	{
		Shader newShader = Shader.Find(shaderName);
		
		foreach( Renderer rendererComponent in rendererComponents )
		{
			
			foreach ( Material material in customMaterialDictionary[rendererComponent])
			{
				material.shader = newShader;
			}
		}
	}
	
	private void setMaterialAlpha( float alpha )
	{
		foreach( Renderer rendererComponent in rendererComponents )
		{
			for( int i=0; i < customMaterialDictionary[rendererComponent].Length; i++ )
			{			
				Color color = customMaterialDictionary[rendererComponent][i].color;
				
				if( originalMaterialDictionary[rendererComponent][i].HasProperty( "_Color" ) == true )
				{
					// if material has a alpha channel, then don't override it's value but min it's value with the originalMaterial.
					color.a = Mathf.Min( alpha, originalMaterialDictionary[rendererComponent][i].color.a );
				}
				else
				{
					color.a = alpha;
				}
				
				customMaterialDictionary[rendererComponent][i].color = color;			
			}
		}
	}
	
	// this sets renderer materials to the original materials
	private void restoreOriginalMaterials()
	{
		foreach( Renderer rendererComponent in rendererComponents )
		{
			rendererComponent.materials = originalMaterialDictionary[rendererComponent];
		}
	}
	
	// this sets renderer materials to the custom materials
	private void restoreCustomMaterials()
	{
		foreach( Renderer rendererComponent in rendererComponents )
		{
			rendererComponent.materials = customMaterialDictionary[rendererComponent];
		}
	}	
}
