using System;
using System.Collections.Generic;

/// <summary>
/// 数据模型管理：每种模型只创建一个，按类型取用。
/// </summary>
public class ModelMgr
{
	private static ModelMgr mInstance;

	private Dictionary<Type, BaseModel> models = new Dictionary<Type, BaseModel>();

	public static ModelMgr GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new ModelMgr();
		}
		return mInstance;
	}

	/// <summary>
	/// The first request for a type creates the model; later requests return that same object, so
	/// every subscriber listens to one model.
	/// </summary>
	public T GetModel<T>() where T : BaseModel, new()
	{
		BaseModel model;
		if (!models.TryGetValue(typeof(T), out model))
		{
			model = new T();
			models.Add(typeof(T), model);
		}
		return (T)model;
	}
}
