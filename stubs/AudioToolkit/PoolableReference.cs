// Stand-in for Audio Toolkit's PoolableReference<T> (the plug-in is not available here): holds an
// object and hands it back while it lives; once it is gone (destroyed) Get() returns null.
using UnityEngine;

public class PoolableReference<T> where T : Object {
	T obj;

	public PoolableReference(T obj) {
		this.obj = obj;
	}

	public T Get() {
		return obj != null ? obj : null;
	}
}
