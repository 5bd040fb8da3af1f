class DataBaseWizard
{
	
}
