/*
 * Keeps a list of created salvos behind a static accessor; Instance returns null until a
 * SalvoManager's Start has run, and the last Start to run wins.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boo.Lang;


[Serializable()]
public class SalvoManager : MonoBehaviour {

	[NonSerialized]
	protected static SalvoManager instance;
	protected List salvos;

	public SalvoManager() {
		salvos = new List();
	}

	public void Start () {
		instance = this;
	}
	public void Update () {}

	public static SalvoManager Instance() {
		return instance;
	}

	public Salvo CreateSalvo() {
		Salvo salvo = new Salvo();
		salvos.Add(salvo);
		return salvo;
	}
}
