/*
 * Exercises Boo hashes and bNode chains. Start stores strings under list keys that hold numbers
 * and nested hashes, then prints hash codes. Update feeds a repeating token sequence through two
 * chained bNodes and prints the result.
 */
using System.Collections;
using UnityEngine;

[System.Serializable()]
public class Temp : MonoBehaviour
{
  bNode myNode;
  bNode myNode2;
  int ct;

  public Temp()
  {
    myNode = new bNode();
    myNode2 = new bNode();
  }

  public void Start()
  {
    Boo.Lang.Hash h = new Boo.Lang.Hash();
    h[new Boo.Lang.List(new object[]{3, new Boo.Lang.Hash{{1,2},{3,4}}}, true)] = "asdf";
    h[new Boo.Lang.List(new object[]{2, new Boo.Lang.Hash{{1,2},{3,8}}}, true)] = "flasdf";
    h[new Boo.Lang.List(new object[]{2, new Boo.Lang.Hash{{1,2},{4,8}}}, true)] = "flasdf2";
    h[new Boo.Lang.List(new object[]{3, new Boo.Lang.Hash{{1,2},{4,8}}}, true)] = "flasdf3";

    Boo.Lang.Hash h1 = new Boo.Lang.Hash{{1,2},{3,4}};
    MonoBehaviour.print(h1.GetHashCode());
    Boo.Lang.Hash h2 = new Boo.Lang.Hash{{1,2},{3,8}};
    MonoBehaviour.print(h2.GetHashCode());
    Boo.Lang.Hash h3 = new Boo.Lang.Hash{{1,2},{5,8}};
    MonoBehaviour.print(h3.GetHashCode());

    foreach(DictionaryEntry n in h)
    {
      MonoBehaviour.print("----------------");
      MonoBehaviour.print(n.Key.GetHashCode().ToString());
      MonoBehaviour.print(n.Value.ToString());
    }
  }

  public void Update()
  {
    string[] it = {"A", "B", "A", "A", "A", "B"};

    // ct counts frames, so the input cycles through A, B, A, A, A, B.
    int c = ct%it.Length;
    ct += 1;

    // Only the first node uses * as its separator; the second keeps its default &.
    myNode.sep = "*";
    myNode.Input(it[c]);

    string a = myNode.Get();

    // The second node treats each whole output string of the first node as a single token.
    myNode2.Input(a);

    string s = myNode2.GetExplained();

    MonoBehaviour.print(s);
    MonoBehaviour.print(myNode2.dictionary.Count);
    MonoBehaviour.print(myNode.dictionary.Count);
  }
}
