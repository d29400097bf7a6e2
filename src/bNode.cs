/*
 * Counts which token follows which and reports how often each token followed the previous one, as
 * a string. Input maps each new token to an index and bumps the count for the pair of previous
 * index and new index in weights. It then formats the normalized counts through Output and makes
 * the new token current. Get returns the last formatted string.
 */
using System.Collections;
using UnityEngine;

[System.Serializable()]
public class bNode
{
  public Boo.Lang.Hash dictionary;
  Boo.Lang.List indexer;
  int current;
  Hashtable weights;
  public string sep;
  string output;

  public bNode()
  {
    dictionary = new Boo.Lang.Hash();
    indexer = new Boo.Lang.List();
    // -1 means there is no previous token yet, so the first input's count is kept under key -1.
    current = -1;
    weights = new Hashtable();
    sep = "&";
    output = "";
  }

  public void Output(Hashtable item)
  {
    Hashtable buf = new Hashtable();

    float norm = 0;
    foreach(DictionaryEntry kv in item)
    {
      norm += System.Convert.ToSingle(kv.Value) * System.Convert.ToSingle(kv.Value);
    }
    norm = Mathf.Sqrt(norm);

    string _out = indexer[current].ToString() + sep;
    foreach(DictionaryEntry weight in item)
    {
      // Example: if A was followed by B twice and by A once, the counts are 2 and 1 and the norm
      // is about 2.236, giving percents 89 and 44 in table order; the percents need not sum to
      // 100.
      int weight_percent = Mathf.FloorToInt(System.Convert.ToSingle(weight.Value)*100);
      if(weight_percent != 0)
      {
        buf[weight.Key] = weight_percent;
        _out += "(" + indexer[(int)weight.Key] + "," + weight_percent + ")";
      }
    }
    output = _out;
  }

  public void Input(object rawNext)
  {
    object i = dictionary[rawNext];
    if(i == null)
    {
      i = indexer.Count;
      dictionary[rawNext] = i;
      indexer.Add(rawNext);
    }

    // weights keeps the counts; only the normalized copy goes to Output.
    if(weights[current] == null)
      weights[current] = new Hashtable();

    Output(RecalcWeights(weights[current] as Hashtable, i));

    current = (int)i;
  }

  public Hashtable RecalcWeights(Hashtable w, object n)
  {
    if(w == null)
      w = new Hashtable();

    object c = w[n];
    int occur = 0;
    if(c != null)
      occur = (int)System.Convert.ToSingle(c);
    occur += 1;
    w[n] = occur;


    float norm = 0;
    foreach(DictionaryEntry kv in w as Hashtable)
    {
      norm += System.Convert.ToSingle(kv.Value) * System.Convert.ToSingle(kv.Value);
    }
    norm = Mathf.Sqrt(norm);

    Hashtable buf = new Hashtable();
    foreach(DictionaryEntry kv in w as Hashtable)
    {
      buf[kv.Key] = System.Convert.ToSingle(kv.Value) / norm;
    }

    return buf;
  }

  public string Get()
  {
    return output;
  }

  public string GetExplained()
  {
    return output;
  }
}
