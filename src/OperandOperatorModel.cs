/*
 * Holds a list of integer operands and a list of operator strings, plus strings naming kinds of
 * operation and a shared instance created on first use.
 */
using System.Collections.Generic;

public class OperandOperatorModel
{

	static OperandOperatorModel _instance;

	string oprtr = string.Empty;

	List<int> operands = new List<int>();
	List<string> operators = new List<string>();

	public string ADDITION = "addition";
	public string SUBTRACTION = "subtraction";
	public string MULTIPLICATION = "multiplication";
	public string DIVISION = "division";
	public string ADD_SUB = "add_sub";
	public string MIX = "mix";



	public OperandOperatorModel ()
	{

	}
	public OperandOperatorModel(List<int> operands,List<string> operators){
		// Keeps the caller's own lists rather than copies, so changes on either side show through
		// getOperands and getOperators.
		this.operands = operands;
		this.operators = operators;
	}

	public List<int> getOperands ()
	{
		return operands;
	}

	public List<string> getOperators ()
	{
		return operators;
	}

	public static OperandOperatorModel Instance {
		get {
			// The shared instance uses the parameterless constructor, so its lists start empty.
			if (_instance == null) {
				_instance = new OperandOperatorModel ();
				
			}
			return _instance;
		}
	}


}
