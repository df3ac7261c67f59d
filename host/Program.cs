// The host: one script and one AdManager on one object of the stand-in engine, about 60 frames a
// second until Application.Quit, and between frames one line of standard input applied to them.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;

MonoBehaviour[] components = { new script(), new AdManager() };
ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
new Thread(() =>
{
    string line;
    do
    {
        line = Console.ReadLine();
        lines.Enqueue(line);
    }
    while (line != null);
}) { IsBackground = true }.Start();

Engine.Start(components);
Stopwatch clock = Stopwatch.StartNew();
double last = 0;
do
{
    if (lines.TryDequeue(out string line))
    {
        if (line == null) Application.Quit(); // end of input, as closing the window
        else Apply(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }
    Thread.Sleep(16);
}
while (Engine.Frame(FrameLength()));

float FrameLength()
{
    double now = clock.Elapsed.TotalSeconds;
    float length = (float)(now - last);
    last = now;
    return length;
}

// NAME VALUE sets that public field; NAME alone prints the field, or calls that public method and
// prints what it returns.
void Apply(string[] words)
{
    if (words.Length == 0) return;
    foreach (MonoBehaviour component in components)
    {
        FieldInfo field = component.GetType().GetField(words[0]);
        MethodInfo method = component.GetType().GetMethod(words[0], Type.EmptyTypes);
        if (field != null && words.Length > 1) field.SetValue(component, Convert.ChangeType(words[1], field.FieldType, CultureInfo.InvariantCulture));
        else if (field != null) Console.WriteLine(Convert.ToString(field.GetValue(component), CultureInfo.InvariantCulture));
        else if (method == null) continue;
        else if (method.ReturnType == typeof(void)) method.Invoke(component, null);
        else Console.WriteLine(Convert.ToString(method.Invoke(component, null), CultureInfo.InvariantCulture));
        return;
    }
    Console.WriteLine("neither component has " + words[0]);
}
