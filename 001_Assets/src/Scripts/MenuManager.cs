using UnityEngine;

// menu de la visionneuse ("UI Root"); R.InitViewer la trouve, ObjectHolder l'appelle apres chaque changement d'objet
public class MenuManager : MonoBehaviour
{
	// met a jour le menu pour l'objet courant (la visionneuse n'a rien d'autre a afficher)
	public void UpdateView()
	{
	}
}
