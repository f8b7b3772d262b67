public delegate void OnFinishLoad();
